/*
 * Sets up a PvP test match from the testPlayer1-3 and testEnemy1-3 settings instead of real player
 * data. Awake registers the static test instance, keeps every root GameObject across scene loads,
 * resets SharedData and fills it through SetTestData. Only then does it add LevelManager_PvP to
 * drive the match. SetTestData builds up to three own and three enemy characters into
 * FriendManager, then copies them into SharedData's slot arrays and character lists. Restart and
 * OnGameOver let the match be replayed, and OnDestroy puts back the global state it touched.
 */
using NSTest;
using UnityEngine;

public class    LevelBase_pvpTest : LevelBase_pvp
{
    /// <summary>
    /// Holds whichever instance ran Awake most recently.
    /// </summary>
    private static LevelBase_pvpTest instance_;
    public static LevelBase_pvpTest testInstance
    {
        get { return instance_; }
        set { instance_ = value; }
    }

    /// <summary>
    /// When true, OnGameOver restarts the level; otherwise game over is left to other code.
    /// </summary>
    public bool loop = false;
    
    private void Awake()
    {
        // Test를 위함
        testInstance = this;
        scoreData = new LevelScoreData();
        
        ConfigUI.ResetFrameRate();
        TimeoutObject.Install();
        
        // Every root object, including this one, is marked DontDestroyOnLoad, so the test setup
        // survives scene changes. Child objects follow their roots.
        GameObject[] allObjects = (GameObject[]) FindObjectsOfType(typeof(GameObject));
        
        for (int i = 0; i < allObjects.Length; ++i)
        {
            if (allObjects[i].transform.parent == null)
                DontDestroyOnLoad(allObjects[i]);
        }

        // Starts from a cleared SharedData and the configured test stage before the teams are
        // built.
        SharedData.Reset();
        SharedData.stageIndex = testStageIndex;
        SetTestData();

        // The match manager is added only after SharedData holds both teams.
        gameObject.AddComponent<LevelManager_PvP>();
    }

    /// <summary>
    /// Rebuilds both teams from scratch. Restart calls it again, which is why it first clears
    /// FriendManager's lists and resets SharedData.
    /// </summary>
    public void SetTestData ()
    {
        int myIndex = 0, enemyIndex = 0;

        FriendManager.myData.Clear();
        FriendManager.enemyData.character_list.Clear();
        SharedData.Reset();

        // A character id of 0 leaves that slot empty. Own characters get fixed csn 1-3, stored in
        // myData.csn, slot2csn and slot3csn.
        if (testPlayer1.character != 0)
        {
            // 1p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 1;
            FriendManager.myData.csn = 1;

            itemData.character = testPlayer1.character;

            itemData.level = testPlayer1.level;
            itemData.strategyType = testPlayer1.strategyType;
            itemData.enchant_lv = testPlayer1.enchant_lv;

            itemData.weapon_item_id = testPlayer1.weapon_item_id;
            itemData.armor_item_id = testPlayer1.armor_item_id;
            itemData.weapon_enchant_lv = testPlayer1.weapon_enchant_lv;
            itemData.armor_enchant_lv = testPlayer1.armor_enchant_lv;

            itemData.necklace_enchant_lv = testPlayer1.necklace_enchant_lv;
            itemData.ring_enchant_lv = testPlayer1.ring_enchant_lv;

            // myIndex only advances past filled slots, so the team is packed. With player 1 empty
            // and player 2 set, player 2 goes into pvpSlot[0].
            SharedData.pvpSlot[myIndex++].Set(1);
            FriendManager.AddMyCharacter(itemData);
        }
        if (testPlayer2.character != 0)
        {
            // 2p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 2;
            FriendManager.myData.slot2csn = 2;

            itemData.character = testPlayer2.character;

            itemData.level = testPlayer2.level;
            itemData.strategyType = testPlayer2.strategyType;
            itemData.enchant_lv = testPlayer2.enchant_lv;

            itemData.weapon_item_id = testPlayer2.weapon_item_id;
            itemData.armor_item_id = testPlayer2.armor_item_id;
            itemData.weapon_enchant_lv = testPlayer2.weapon_enchant_lv;
            itemData.armor_enchant_lv = testPlayer2.armor_enchant_lv;

            itemData.necklace_enchant_lv = testPlayer2.necklace_enchant_lv;
            itemData.ring_enchant_lv = testPlayer2.ring_enchant_lv;

            SharedData.pvpSlot[myIndex++].Set(2);
            FriendManager.AddMyCharacter(itemData);
        }
        if (testPlayer3.character != 0)
        {
            // 3p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 3;
            FriendManager.myData.slot3csn = 3;

            itemData.character = testPlayer3.character;

            itemData.level = testPlayer3.level;
            itemData.strategyType = testPlayer3.strategyType;
            itemData.enchant_lv = testPlayer3.enchant_lv;

            itemData.weapon_item_id = testPlayer3.weapon_item_id;
            itemData.armor_item_id = testPlayer3.armor_item_id;
            itemData.weapon_enchant_lv = testPlayer3.weapon_enchant_lv;
            itemData.armor_enchant_lv = testPlayer3.armor_enchant_lv;

            itemData.necklace_enchant_lv = testPlayer3.necklace_enchant_lv;
            itemData.ring_enchant_lv = testPlayer3.ring_enchant_lv;

            // This is the last slot, so the index is not advanced.
            SharedData.pvpSlot[myIndex].Set(3);
            FriendManager.AddMyCharacter(itemData);
        }

        // Enemies follow the same pattern with csn 4-6. The enemySlot values set here are
        // rewritten with those csns in the second pass below.
        if (testEnemy1.character != 0)
        {
            // 1p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 4;
            FriendManager.enemyData.csn = 4;

            itemData.character = testEnemy1.character;

            itemData.level = testEnemy1.level;
            itemData.strategyType = testEnemy1.strategyType;
            itemData.enchant_lv = testEnemy1.enchant_lv;

            itemData.weapon_item_id = testEnemy1.weapon_item_id;
            itemData.armor_item_id = testEnemy1.armor_item_id;
            itemData.weapon_enchant_lv = testEnemy1.weapon_enchant_lv;
            itemData.armor_enchant_lv = testEnemy1.armor_enchant_lv;

            itemData.necklace_enchant_lv = testEnemy1.necklace_enchant_lv;
            itemData.ring_enchant_lv = testEnemy1.ring_enchant_lv;

            SharedData.enemySlot[enemyIndex++].Set(1);
            FriendManager.AddEnemyCharacter(itemData);
        }
        if (testEnemy2.character != 0)
        {
            // 2p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 5;
            FriendManager.enemyData.slot2csn = 5;

            itemData.character = testEnemy2.character;

            itemData.level = testEnemy2.level;
            itemData.strategyType = testEnemy2.strategyType;
            itemData.enchant_lv = testEnemy2.enchant_lv;

            itemData.weapon_item_id = testEnemy2.weapon_item_id;
            itemData.armor_item_id = testEnemy2.armor_item_id;
            itemData.weapon_enchant_lv = testEnemy2.weapon_enchant_lv;
            itemData.armor_enchant_lv = testEnemy2.armor_enchant_lv;

            itemData.necklace_enchant_lv = testEnemy2.necklace_enchant_lv;
            itemData.ring_enchant_lv = testEnemy2.ring_enchant_lv;

            SharedData.enemySlot[enemyIndex++].Set(2);
            FriendManager.AddEnemyCharacter(itemData);
        }
        if (testEnemy3.character != 0)
        {
            // 3p slot
            CharacterData itemData = new CharacterData();
            itemData.csn = 6;
            FriendManager.enemyData.slot3csn = 6;

            itemData.character = testEnemy3.character;

            itemData.level = testEnemy3.level;
            itemData.strategyType = testEnemy3.strategyType;
            itemData.enchant_lv = testEnemy3.enchant_lv;

            itemData.weapon_item_id = testEnemy3.weapon_item_id;
            itemData.armor_item_id = testEnemy3.armor_item_id;
            itemData.weapon_enchant_lv = testEnemy3.weapon_enchant_lv;
            itemData.armor_enchant_lv = testEnemy3.armor_enchant_lv;

            itemData.necklace_enchant_lv = testEnemy3.necklace_enchant_lv;
            itemData.ring_enchant_lv = testEnemy3.ring_enchant_lv;

            SharedData.enemySlot[enemyIndex].Set(3);
            FriendManager.AddEnemyCharacter(itemData);
        }

        FriendManager.myData.nick = "my";
        FriendManager.enemyData.nick = "enemy";

        // Copies the first own slot's csn, which is 1 when testPlayer1 is set.
        SharedData.myCsn = FriendManager.myData.csn;

        // In the second pass, slots are refilled in slot order from the csns in myData, and each
        // character is registered with SharedData. Only csn values above 0 count as filled.
        myIndex = 0;
        if (FriendManager.myData.csn > 0)
        {
            SharedData.pvpSlot[myIndex++].Set(FriendManager.myData.csn);
            SharedData.AddCharacter(FriendManager.GetMyCharacterData(FriendManager.myData.csn));
        }
        if (FriendManager.myData.slot2csn > 0)
        {
            SharedData.pvpSlot[myIndex++].Set(FriendManager.myData.slot2csn);
            SharedData.AddCharacter(FriendManager.GetMyCharacterData(FriendManager.myData.slot2csn));
        }
        if (FriendManager.myData.slot3csn > 0)
        {
            SharedData.pvpSlot[myIndex].Set(FriendManager.myData.slot3csn);
            SharedData.AddCharacter(FriendManager.GetMyCharacterData(FriendManager.myData.slot3csn));
        }

        // The same pass runs for the enemy team, through enemySlot and AddEnemy.
        enemyIndex = 0;
        if (FriendManager.enemyData.csn > 0)
        {
            SharedData.enemySlot[enemyIndex++].Set(FriendManager.enemyData.csn);
            SharedData.AddEnemy(FriendManager.GetEnemyCharacterData(FriendManager.enemyData.csn));
        }
        if (FriendManager.enemyData.slot2csn > 0)
        {
            SharedData.enemySlot[enemyIndex++].Set(FriendManager.enemyData.slot2csn);
            SharedData.AddEnemy(FriendManager.GetEnemyCharacterData(FriendManager.enemyData.slot2csn));
        }
        if (FriendManager.enemyData.slot3csn > 0)
        {
            SharedData.enemySlot[enemyIndex].Set(FriendManager.enemyData.slot3csn);
            SharedData.AddEnemy(FriendManager.GetEnemyCharacterData(FriendManager.enemyData.slot3csn));
        }
    }

    private void OnDestroy()
    {
        // Puts Time.timeScale back to 1 whatever the match left it at, then releases the score
        // data and the shared LevelBase_pvp.instance.
        Time.timeScale = 1;
        scoreData.Dispose();
        scoreData = null;

        LevelBase_pvp.instance = null;
    }

    /// <summary>
    /// Disposes the old score before replacing it, then rebuilds both teams. The existing
    /// LevelManager_PvP component is kept.
    /// </summary>
    public void Restart ()
    {
        scoreData.Dispose();
        scoreData = new LevelScoreData();

        SetTestData();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // The back-key flag is reset at the start of each frame, before the score update.
        CommonUtil.isBackKeyProcessed = false;
        scoreData.Update();
    }

    public void OnGameOver ()
    {
        // Without loop, this method does nothing.
        if (loop)
        {
            LevelManager.instance.Restart();
        }
    }
}
