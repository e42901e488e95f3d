/*
 * Sets up a player-versus-player battle scene as a scene-wide singleton. Awake installs shared
 * services, keeps every root object across scene loads, fills the player and enemy slots in
 * SharedData from FriendManager's two character records, and then adds a LevelManager_PvP
 * component. Restart repeats the slot filling with fresh score data and no new component, and both
 * Start and Restart schedule a mission alarm check three seconds later. Update advances the score
 * data each frame and turns the Escape key into either an exit prompt or a pause.
 */
using UnityEngine;

public class LevelBase_pvp : MonoBehaviour
{
    public int testStageIndex = 100;

    public GameObject regenEffectPrefab;
    public CharacterDataTool testPlayer1;
    public CharacterDataTool testPlayer2;
    public CharacterDataTool testPlayer3;

    public CharacterDataTool testEnemy1;
    public CharacterDataTool testEnemy2;
    public CharacterDataTool testEnemy3;

    public NormalItemSet normalItem;
    public RandomItemSet  ramdomItem;

    protected LevelScoreData scoreData;

    public static LevelBase_pvp instance
    {
        get { return instance_; }
        set { instance_ = value; }
    }
    private static LevelBase_pvp instance_;

    /// <summary>
    /// Runs before Start, so instance and scoreData exist before any other script's Start reads
    /// them.
    /// </summary>
    void Awake()
    {
        instance        = this;
        scoreData       = new LevelScoreData();

        ConfigUI.ResetFrameRate();

        TimeoutObject.Install();

        AudioManager.Install();

        // Only parentless objects are passed to DontDestroyOnLoad, which covers their children
        // too; this object is among them, so the level base survives scene loads.
        var rootObjs = FindObjectsOfType( typeof( GameObject ) ) as GameObject[];
        foreach( var rootObj in rootObjs )
            if (rootObj.transform.parent == null)
                DontDestroyOnLoad( rootObj );

        int idx = 0;
        int i   = 0;

        SharedData.myCsn = FriendManager.myData.csn;
        idx = 0;
        // A slot is filled only for a positive csn, and idx moves only after a fill, so filled
        // slots are packed from index 0. For example, if csn is 0 and slot2csn is 7, character 7
        // goes into pvpSlot[0]. The third check does not advance idx because nothing follows it.
        if( FriendManager.myData.csn  > 0 ) {
            SharedData.pvpSlot[idx++].Set( FriendManager.myData.csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.csn ) );
        }
        if( FriendManager.myData.slot2csn > 0 ) {
            SharedData.pvpSlot[idx++].Set( FriendManager.myData.slot2csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.slot2csn ) );
        }
        if( FriendManager.myData.slot3csn > 0 ) {
            SharedData.pvpSlot[idx].Set( FriendManager.myData.slot3csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.slot3csn ) );
        }

        i = 0;
        // Enemy slots use the same packing rule with their own counter i.
        if( FriendManager.enemyData.csn  > 0 ) {
            SharedData.enemySlot[i++].Set( FriendManager.enemyData.csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.csn ) );
        }
        if( FriendManager.enemyData.slot2csn > 0 ) {
            SharedData.enemySlot[i++].Set( FriendManager.enemyData.slot2csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.slot2csn ) );
        }
        if( FriendManager.enemyData.slot3csn > 0 ) {
            SharedData.enemySlot[i].Set( FriendManager.enemyData.slot3csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.slot3csn ) );
        }

        // Added last, after SharedData already holds both teams.
        gameObject.AddComponent<LevelManager_PvP>();
    }

    void OnDestroy()
    {
        // Puts the time scale back to normal speed so whatever loads next is not left slowed or
        // frozen.
        Time.timeScale  = 1.0f;
        
        scoreData.Dispose();
        scoreData       = null;        

        instance        = null;
    }

    /// <summary>
    /// Swaps in new score data and writes the slots again from FriendManager. Unlike Awake, it does
    /// not set SharedData.myCsn or add another LevelManager_PvP.
    /// </summary>
    public void Restart()
    {
        scoreData.Dispose();
        scoreData       = new LevelScoreData();

        int idx = 0;
        int i   = 0;

        idx = 0;
        if( FriendManager.myData.csn  > 0 ) {
            SharedData.pvpSlot[idx++].Set( FriendManager.myData.csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.csn ) );
        }
        if( FriendManager.myData.slot2csn > 0 ) {
            SharedData.pvpSlot[idx++].Set( FriendManager.myData.slot2csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.slot2csn ) );
        }
        if( FriendManager.myData.slot3csn > 0 ) {
            SharedData.pvpSlot[idx].Set( FriendManager.myData.slot3csn );
            SharedData.AddCharacter( FriendManager.GetMyCharacterData( FriendManager.myData.slot3csn ) );
        }

        i = 0;
        if( FriendManager.enemyData.csn  > 0 ) {
            SharedData.enemySlot[i++].Set( FriendManager.enemyData.csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.csn ) );
        }
        if( FriendManager.enemyData.slot2csn > 0 ) {
            SharedData.enemySlot[i++].Set( FriendManager.enemyData.slot2csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.slot2csn ) );
        }
        if( FriendManager.enemyData.slot3csn > 0 ) {
            SharedData.enemySlot[i].Set( FriendManager.enemyData.slot3csn );
            SharedData.AddEnemy( FriendManager.GetEnemyCharacterData( FriendManager.enemyData.slot3csn ) );
        }

        // Invoke finds the method by its name string, so renaming CheckMissionAlarm would silently
        // stop this call.
        Invoke( "CheckMissionAlarm", 3.0f );
    }

    void Start()
    {
        Invoke( "CheckMissionAlarm", 3.0f );
    }

    void Update()
    {
        // Cleared at the start of each frame so back-key handling elsewhere can mark the key as
        // used for this frame only.
        CommonUtil.isBackKeyProcessed = false;

        scoreData.Update();

        // Escape is ignored while a tutorial is playing or the chat list is open.
        if( TutorialUI.IsPlaying() == false && ChatUI.IsListVisible() == false && Input.GetKeyDown( KeyCode.Escape ) )
        {
            // After the level is cleared, Escape offers to exit; before that, it pauses the game.
            if( LevelScoreData.instance.isCleared )
            {
                Plugins.common.ShowExit();
            }
            else
            {
                LevelUIManager.instance.PauseGame( true );
            }
        }
    }

    void CheckMissionAlarm()
    {
        MissionManager.CheckAlarm();
    }
}
