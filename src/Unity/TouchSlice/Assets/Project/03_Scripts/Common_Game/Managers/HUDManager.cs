using UnityEngine;

// 전투 HUD: 내 캐릭터 정보(초상화, HP, 레벨)와 PvP 양 팀 캐릭터 정보(HP, 스킬 쿨타임)
public class HUDManager : MonoBehaviour
{
	public PlayerImage myPlayer;
	public PlayerImage[] pvpPlayers = new PlayerImage[0];		// 우리 팀 (partyIndex 순)
	public PlayerImage[] enemyPlayers = new PlayerImage[0];		// 상대 팀 (partyIndex 순)

	private static HUDManager instance_;

	public static HUDManager instance
	{
		get
		{
			if (null == instance_)
			{
				// 씬에 없으면 빈 HUD 를 만들어 둔다 (표시할 위젯 없이 호출만 받음)
				instance_ = new GameObject("HUDManager").AddComponent<HUDManager>();
			}
			return instance_;
		}
	}

	void Awake()
	{
		if (null == instance_)
			instance_ = this;
	}

	void OnDestroy()
	{
		if (instance_ == this)
			instance_ = null;
	}

	// 재시작: 내 캐릭터(대표 캐릭터) 정보로 되돌린다
	public void Restart()
	{
		if (null == myPlayer)
			return;

		CharacterData data = FriendManager.GetMyCharacterData(SharedData.myCsn);
		if (null != data)
		{
			myPlayer.SetPlayerImage(data.character);
			myPlayer.SetLevel(data.character, data.level);
		}
	}

	public void SetMyPlayerImage(int characterId)
	{
		if (null != myPlayer)
			myPlayer.SetPlayerImage(characterId);
	}

	public void UpdateHP(int hp, int maxhp)
	{
		if (null != myPlayer && maxhp > 0)
			myPlayer.UpdateHP(hp, maxhp);
	}

	public void UpdateLevel(int characterId, int level)
	{
		if (null != myPlayer)
			myPlayer.SetLevel(characterId, level);
	}

	public void UpdatePvPHP(int partyIndex, int hp, int maxhp)
	{
		PlayerImage image = GetImage(pvpPlayers, partyIndex);
		if (null != image && maxhp > 0)
			image.UpdateHP(hp, maxhp);
	}

	public void UpdateEnemyHP(int partyIndex, int hp, int maxhp)
	{
		PlayerImage image = GetImage(enemyPlayers, partyIndex);
		if (null != image && maxhp > 0)
			image.UpdateHP(hp, maxhp);
	}

	public void UpdatePvPCooltime(int partyIndex, int skillIndex, float percentage)
	{
		PlayerImage image = GetImage(pvpPlayers, partyIndex);
		if (null != image)
			image.UpdateSkillCooltime(skillIndex, percentage);
	}

	public void UpdateEnemyCooltime(int partyIndex, int skillIndex, float percentage)
	{
		PlayerImage image = GetImage(enemyPlayers, partyIndex);
		if (null != image)
			image.UpdateSkillCooltime(skillIndex, percentage);
	}

	// 터치가 UI 위에서 일어났는지 (UI 를 누를 때는 캐릭터를 움직이지 않는다)
	public bool IsOnGUI()
	{
		return null != UICamera.hoveredObject;
	}

	private static PlayerImage GetImage(PlayerImage[] list, int partyIndex)
	{
		if (null == list || partyIndex < 0 || partyIndex >= list.Length)
			return null;

		return list[partyIndex];
	}
}
