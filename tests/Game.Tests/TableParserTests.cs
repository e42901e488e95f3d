using System.Collections.Generic;
using Monster;
using Xunit;

// The game's table parser (Monster.JsonConverter with the Property* attributes) that every data table goes through.
public class TableParserTests
{
	[Fact]
	public void RowsFillTheirFieldsByPropertyNameAndSkipUnknownKeys()
	{
		// The unknown keys hold an array and an object, so skipping has to step over nested
		// values. "hidden": 1 must read as true.
		string json = "[{\"ID\": 7, \"name\": \"Pudding\", \"extra\": [1, 2], \"AttackType\": 2, \"hidden\": 1, \"atk\": 1.5, \"more\": {\"a\": 1}, \"grade\": 3}]";
		var rows = (List<sCharacterData>)JsonConverter.ToObjectByString(json, typeof(List<sCharacterData>));

		Assert.Single(rows);
		Assert.Equal(7, rows[0].id);
		Assert.Equal("Pudding", rows[0].name);
		Assert.Equal(AttackType.Defense, rows[0].attackType);
		Assert.True(rows[0].isHidden);
		Assert.Equal(1.5f, rows[0].atk);
		Assert.Equal(3, rows[0].grade);
	}
}
