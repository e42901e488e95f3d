/*
 * Bootstraps a level scene and handles a few per-frame duties. Awake registers the instance,
 * creates score data, installs helpers and marks every root object DontDestroyOnLoad. When the
 * stage tutorial is unfinished online, it also seeds a fixed party and a monster friend. It then
 * fills party slots through Restart and adds the LevelManager variant for the current mode. Update
 * clears the back-key flag, ticks the score data and handles Escape. Start checks mission alarms
 * after 3 seconds.
 */
using UnityEngine;

/// <summary>
/// Serializable so the flags show as a nested group in the inspector.
/// </summary>
[System.Serializable]
public class NormalItemSet
{
    public bool DEF_5;
    public bool ATK_5 ;
    public bool HEAL_10;
    public bool SUMMON;
    public bool SKIP;
    public bool AUTOPLAY;
    public bool AUTOSKILL;
    public bool DEF_BATTLE_5;
    public bool ATK_BATTLE_5 ;
    public bool AUTOPLAY_BATTLE;
}

public class LevelBase : MonoBehaviour
{
    public float AddSpeedInterval    = 10.0f;
    public float AddSpeed            = 1.0f;
    public float MaxSpeed            = 10.0f;
    public int   MeteorDamage        = 30;

    public GameObject regenEffectPrefab;

    public int testStageIndex;

    public CharacterDataTool testPlayer;
    public CharacterDataTool testParty1;
    public CharacterDataTool testParty2;
    public UserData testFriend;

    public NormalItemSet normalItem;
    public RandomItemSet ramdomItem;

    private LevelScoreData scoreData;


    private static LevelBase instance_ = null;
    public static LevelBase instance
    {
        get { return instance_; }
        set { instance_ = value; }
    }

    void Awake()
    {
        instance = this;

        scoreData   = new LevelScoreData();

        ConfigUI.ResetFrameRate();

        TimeoutObject.Install();
        
        AudioManager.Install();

        //  DontDestroyÀ¸·Î ¸¸µé¾îÁý ·çÆ®¿¡¼­¸¸ Çë¶ó µÚÁ®Áö°Ô ±¸ºÐ
        GameObject[] allObj = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for( int i = 0; i < allObj.Length; ++i )
        {
            if( allObj[i].transform.parent == null )
            {
                GameObject.DontDestroyOnLoad( allObj[i] );
            }
        }

        int slotIndex = 0;
        // Seeds two level-1 characters: csn 2 as the main one and csn 1 as slot2csn, plus a
        // monster user as the friend.
        if( SharedData.isConnected && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE) == false )
        {
            // for tutorial problem
            {
                CharacterData data  = new CharacterData();
                data.csn            = 2;
                FriendManager.myData.csn   = 2;
                data.character      = 2;
                data.level          = 1;
                data.enchant_lv     = 0;
                data.weapon_item_id = 0;
                data.armor_item_id  = 0;
                data.necklace_item_id = 0;
                data.ring_item_id = 0;
                data.exp            = 38;
                FriendManager.AddMyCharacter( data );

                data = new CharacterData();
                data.csn            = 1;
                FriendManager.myData.slot2csn   = 1;
                data.character      = 1;
                data.level          = 1;
                data.enchant_lv     = 0;
                data.weapon_item_id = 0;
                data.armor_item_id  = 0;
                SharedData.slot[ slotIndex++ ].Set( 2 );
                FriendManager.AddMyCharacter( data );
            }

            // monsterUser
            UserData monster    = new UserData();
            monster.level       = 30;
            monster.character   = 71;
            monster.userid      = "0";
            monster.nick        = "Monster";

            FriendManager.RandomFriendData = monster;
            SharedData.friendUserId        = monster.userid;
        }

        // Runs before the manager is added, because AddComponent runs Awake at once on an active
        // object and the party must already be in SharedData.
        Restart();

        if (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE) == false && SharedData.isConnected)
        {
            gameObject.AddComponent<LevelManager_Tutorial>();
        }
        else if( SharedData.IsEventStage() )
        {
            if( SharedData.IsEventSurvivor() )
            {
                gameObject.AddComponent<LevelManager_Survivor_Event>();
            }
        }
        else if (SharedData.GetGameMode() == GameMode.Normal
            || SharedData.GetGameMode() == GameMode.Hell)
        {
            gameObject.AddComponent<LevelManager>();
        }
        else if (SharedData.GetGameMode() == GameMode.PvP)
        {
            gameObject.AddComponent<LevelManager_PvP>();
        }
        else if (SharedData.GetGameMode() == GameMode.Boss)
        {
            gameObject.AddComponent<LevelManager_Boss>();
        }
        else
        {
            gameObject.AddComponent<LevelManager_Survivor>();
        }
    }

    void OnDestroy()
    {
        // Restores normal time so a changed time scale does not carry into the next scene.
        Time.timeScale = 1.0f;

        scoreData.Dispose();
        scoreData = null;

        instance = null;
    }

    public void Restart()
    {
        SharedData.myCsn                    = FriendManager.myData.csn;
        SharedData.AddCharacter(FriendManager.GetMyCharacterData(-1));

        int slotIndex = 0;
        // Slots fill in order, so with slot2csn 0 and slot3csn 5, slot 0 gets 5.
        if (FriendManager.myData.slot2csn > 0)
        {
            SharedData.slot[slotIndex++].Set(FriendManager.myData.slot2csn);
            SharedData.AddCharacter(FriendManager.GetMyCharacterData(FriendManager.myData.slot2csn));
        }
        if (FriendManager.myData.slot3csn > 0)
        {
            SharedData.slot[slotIndex].Set(FriendManager.myData.slot3csn);
            SharedData.AddCharacter(FriendManager.GetMyCharacterData(FriendManager.myData.slot3csn));
        }
    }

    void Start()
    {
        // Invoked by method name 3 seconds after start.
        Invoke( "CheckMissionAlarm", 3 );
    }

    void Update()
    {
        // Cleared at the start of every frame.
        CommonUtil.isBackKeyProcessed	= false;
		
		scoreData.Update();

        if( ChatUI.IsListVisible() == false && Input.GetKeyDown( KeyCode.Escape ) )
        {
            // Cleared, loading or tutorial states open the platform exit prompt instead of
            // pausing.
            if( LevelScoreData.instance.isCleared || LoadingMain.IsLoading() || SharedData.IsTutorial() )
            {
                Plugins.common.ShowExit();
            }
            else
            {
                LevelUIManager.instance.PauseGame(true);
            }
        }
	}

    void CheckMissionAlarm()
    {
        MissionManager.CheckAlarm();
    }

    
}
