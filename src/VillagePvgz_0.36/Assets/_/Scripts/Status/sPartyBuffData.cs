/// <summary>
/// Describes a party buff and decides whether it applies to the characters in slots 1 to 3. The id
/// range selects the kind: below 1000 a buff for specific characters, 1000 to 1099 one for matching
/// grades, and 1100 and up one for matching attack types. count, grade and atkType are derived from
/// the id. IsApplied passes the slots to all three checks, and only the check for the id's kind can
/// succeed.
/// </summary>
public class sPartyBuffData
{
	public int id;
	public string name;
	public int char1;
	public int char2;
	public int char3;
	public int type1;
	public int value1;
	public int type2;
	public int value2;
	public int type3;
	public int value3;
	public int type4;
	public int value4;

	public int count
	{
		get
		{
			if (IsCharacterType()) {
				return 3;
			} else {
				// Even ids need three matches and odd ids need two: 1004 gives 3, and 1005 gives
				// 2.
				return (id % 2 != 0) ? 2 : 3;
			}
		}
	}

	public int grade
	{
		get
		{
			if (IsCharacterType()) {
				return 6;
			} else if (IsGradeType()) {
				// There are two ids per grade, counting down from 7: 1000 and 1001 give 7, and
				// 1004 and 1005 give 5.
				return 7 - (id - 1000) / 2;
			}
			
			return 0;
		}
	}

	public AttackType atkType
	{
		get
		{
			switch (id)
			{
			case 1100:
			case 1101:
				return AttackType.Attack;
			case 1102:
			case 1103:
				return AttackType.Defense;
			case 1104:
			case 1105:
				return AttackType.Complex;
			case 1106:
			case 1107:
				return AttackType.Support;
			default:
				return AttackType.None;
			}
		}
	}

	public bool IsCharacterType(){
		return id < 1000;
	}

	public bool IsAttackType(){
		return id >= 1100;
	}

	public bool IsGradeType(){
		return !IsCharacterType() && !IsAttackType();
	}

	public bool IsApplied(){
		CharacterData d1 = null;
		CharacterData d2 = null;
		CharacterData d3 = null;

		d1 = FriendManager.GetMyCharacterDataBySlotIndex(1);
		d2 = FriendManager.GetMyCharacterDataBySlotIndex(2);
		d3 = FriendManager.GetMyCharacterDataBySlotIndex(3);

		return IsApplied(d1, d2, d3);
	}

	public bool IsApplied(CharacterData d1, CharacterData d2, CharacterData d3){
		return CheckCharacterTypeBuff(d1, d2, d3) || CheckGradeTypeBuff(d1, d2, d3) || CheckAttackTypeBuff(d1, d2, d3);
	}
	
	public bool CheckCharacterTypeBuff(CharacterData  d1, CharacterData  d2, CharacterData  d3){
		if(!IsCharacterType()){
			return false;
		}

		int cid1 = d1 == null? 0 : d1.character;
		int cid2 = d2 == null? 0 : d2.character;
		int cid3 = d3 == null? 0 : d3.character;

		// Empty slots count as character 0, so a buff whose char3 is 0 also holds with an empty
		// slot.
		if( (cid1 == char1 || cid1 == char2 || cid1 == char3) &&
		    (cid2 == char1 || cid2 == char2 || cid2 == char3) &&
		    (cid3 == char1 || cid3 == char2 || cid3 == char3) ){
			return true;
		}
		return false;
	}

	public bool CheckGradeTypeBuff(CharacterData  c1, CharacterData  c2, CharacterData  c3){
		if(!IsGradeType()){
			return false;
		}
		
		int g1 = c1 == null? 0 : c1.grade;
		int g2 = c2 == null? 0 : c2.grade;
		int g3 = c3 == null? 0 : c3.grade;
		
		// Three equal grades match only a count-3 buff; otherwise the grade shared by any pair is
		// used. Grades 5, 5, 3 give g = 5, which matches id 1005 but not 1004.
		if(g1 == g2 && g2 == g3){
			return grade == g1 && count == 3;
		} else {
			int g = 0;
			if(g1 == g2){
				g = g1;
			} else if(g1 == g3){
				g = g3;
			} else if(g2 == g3){
				g = g2;
			}
			return grade == g && count == 2;
		}
	}

	public bool CheckAttackTypeBuff(CharacterData  c1, CharacterData  c2, CharacterData  c3){
		if(!IsAttackType()){
			return false;
		}

		AttackType t1 = c1 == null? AttackType.None : CharacterDataManager.GetAttackType(c1.character);
		AttackType t2 = c2 == null? AttackType.None : CharacterDataManager.GetAttackType(c2.character);
		AttackType t3 = c3 == null? AttackType.None : CharacterDataManager.GetAttackType(c3.character);
		
		if(t1 == t2 && t2 == t3){
			return atkType == t1 && count == 3;
		} else {
			AttackType t = AttackType.None;
			if(t1 == t2){
				t = t1;
			} else if(t1 == t3){
				t = t3;
			} else if(t2 == t3){
				t = t2;
			}
			return atkType == t && count == 2;
		}
	}
}
