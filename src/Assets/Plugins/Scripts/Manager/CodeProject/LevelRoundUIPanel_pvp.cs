/*
 * Fills the PvP round intro with both players' compacted nicknames (eight characters), their
 * profile images from the image cache, and three character slots per side. The slots show each
 * AI's character id and strategy, taken from LevelManager.
 */
using UnityEngine;

public class LevelRoundUIPanel_pvp : LevelRoundUIPanel {
	public UITexture myProfile;
	public UILabel myNick;
	
	public UITexture enemyProfile;
	public UILabel enemyNick;
	
	public PVPCharInfo mySlot1;
	public PVPCharInfo mySlot2;
	public PVPCharInfo mySlot3;
	
	public PVPCharInfo enemySlot1;
	public PVPCharInfo enemySlot2;
	public PVPCharInfo enemySlot3;
	
	void Start () {
	
	}

	/// <summary>
	/// Overrides only the parameterless Show, so it sets no round label and moves no tweens. The
	/// three allied and three enemy AIs at indices 0–2 must all exist, since each is dereferenced.
	/// </summary>
	public override void Show() {
		myNick.text = CommonUtil.CompactNickname(FriendManager.myData.nick, 8);
		enemyNick.text = CommonUtil.CompactNickname(FriendManager.enemyData.nick, 8);
		
		string img = FriendManager.myData.data.pictureUrl;
        SingletonMono<ImageCacheLoader>.Instance.LoadImage(img, myProfile, FriendManager.myData.data.openid, FriendManager.GetMyCharacter()); 
        
        img = FriendManager.enemyData.profile_image_url;
        SingletonMono<ImageCacheLoader>.Instance.LoadImage(img, enemyProfile, FriendManager.enemyData.openid, FriendManager.enemyData.character);

        AI _p0 = LevelManager.instance.GetPvPAI(0);
        AI _p1 = LevelManager.instance.GetPvPAI(1);
        AI _p2 = LevelManager.instance.GetPvPAI(2);

        AI _e0 = LevelManager.instance.GetEnemyAI(0);
        AI _e1 = LevelManager.instance.GetEnemyAI(1);
        AI _e2 = LevelManager.instance.GetEnemyAI(2);

		mySlot1.SetCharacterInfo(_p0.characterId, _p0.strategyType);
		mySlot2.SetCharacterInfo(_p1.characterId, _p1.strategyType);
		mySlot3.SetCharacterInfo(_p2.characterId, _p2.strategyType);
		
		enemySlot1.SetCharacterInfo(_e0.characterId, _e0.strategyType);
		enemySlot2.SetCharacterInfo(_e1.characterId, _e1.strategyType);
		enemySlot3.SetCharacterInfo(_e2.characterId, _e2.strategyType);
	}
}
