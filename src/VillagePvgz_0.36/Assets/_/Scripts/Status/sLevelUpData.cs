/// <summary>
/// Holds one row of experience figures; MaxExp returns the maximum for grades 1 to 7, and any other
/// grade, such as 0 or 8, falls back to maxExp_7.
/// </summary>
public struct sLevelUpData
{
	public int giveExp;
	public int maxExp_1;
	public int maxExp_2;
	public int maxExp_3;
	public int maxExp_4;
	public int maxExp_5;
	public int maxExp_6;
	public int maxExp_7;
	public float exprate;

	public int MaxExp(int grade)
	{
		switch(grade)
		{
		case 1: return maxExp_1;
		case 2: return maxExp_2;
		case 3: return maxExp_3;
		case 4: return maxExp_4;
		case 5: return maxExp_5;
		case 6: return maxExp_6;
		case 7: return maxExp_7;
		}
		
		return maxExp_7;
	}
}
