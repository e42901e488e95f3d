using UnityEngine;
using System.Collections.Generic;

public class PVPSkillIcons : MonoBehaviour {
		public TextAnchor 	alignment = TextAnchor.UpperRight;
	//0번 column의 몇개의 icon이 하나의 column을 이루는지 정함
		public int			maxLineCount;
	//icon간 간격
		public int			offset = 39;
	//생성할 icon의 texturesize의 크기
		public int			textureSize;

		

	//instantiate 할 object의 prefab
		public GameObject	prefab;
	
	//생성할 icon의 숫자, index로 사용함
		private int			count_;

		private List<PVPSkillIcon> iconList = new List<PVPSkillIcon>();
	

	
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Rebuilds every icon from scratch. The list and count_ are reset together, because count_
	/// positions new icons and indexes into iconList.
	/// </summary>
	public void setPlayerSkill(int character){
		iconList.Clear();

		CommonUtil.DestroyAllChildren(gameObject);
		count_ = 0;		
		

		GameObject obj = CharacterDataManager.GetCharacterPrefab(character);
		SkillManager[] skillManagers = obj.GetComponentsInChildren<SkillManager>(true);


		// Only the first SkillManager found is read. Skills whose animation name lacks "skill", or
		// that have no icon, are skipped, so icon positions and indices count only kept skills.
		foreach(SkillData s in skillManagers[0].skillList)
		{
			if(!s.aniName.Contains("skill"))
			{
				continue;
			}
			if(null == s.skillIcon)
			{
				continue;
			}
			AddIcon(CommonUtil.GetNumberFromString(s.skillIcon.name));
		}

	}

	/**
	texture를 추가하는 함수.
	@param iconNumber textrue파일의 pureTextureName에서 숫자형태인 일련번호를 매칭시킨것.
	*/
	private void AddIcon(int iconNumber)
	{
		
		float x, y = 0.0f;

		// Zero or a negative count means one unbroken row.
		if(maxLineCount <= 0)
		{
			x = count_ * offset;
			y = 0.0f;
		}
		else
		{
			// Grid fill: with maxLineCount 3 and offset 39, icon 4 lands at x=39, y=-39.
			x = count_%maxLineCount * offset;
			y = -(count_/maxLineCount)*offset;
		}
			
		GameObject obj = Instantiate( prefab ) as GameObject;
		CommonUtil.ChangeLayer(obj, gameObject.layer);
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(x,y,-1);
		obj.transform.localScale = Vector3.one;


		PVPSkillIcon script = obj.GetComponent<PVPSkillIcon>();
		script.SetIcon(iconNumber, textureSize);

		iconList.Add(script);

		count_++;
	}

	public void UpdateCooltime(int skillindex, float delta)
	{
		// skillindex is 1-based, so index 1 updates the first icon. Indices past the end of the
		// list are ignored.
		if((skillindex-1) >= iconList.Count)
		{
			return;
		}

		iconList[skillindex - 1].UpdateCooltime(delta);
	}
}
