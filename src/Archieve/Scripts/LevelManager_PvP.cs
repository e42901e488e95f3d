/*
 * Runs a PvP match between two AI lists, whose members are registered through AddMyPvPAI and
 * AddEnemyPvPAI and whose deaths are counted through AddPvPDeadCount and AddEnemyDeadCount. When
 * loading completes, the camera is aimed at the first entry of myAIList, and ShowPvPInfo plays the
 * round panel before it enables update and control. Update then counts endTimer down from 300
 * seconds and ends the match when either side reaches three deaths or time runs out. When the
 * followed AI dies, Update moves the camera to a living myAIList member. Restart clears both
 * lists, the counters and the timer before it hands off to the base class.
 */
using NMSSSV;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class LevelManager_PvP : LevelManager
{
    private AI cameraAI;
    //AI 객체를 리스트로 관리// pvp => 나를 싸워서 쓰러뜨려야할 상대 // enemy => 내편
    private List<AI> myAIList = new List<AI>();
    private List<AI> enemyAIList = new List<AI>();
    /// <summary>
    /// Death tallies and remaining seconds are held in NmssSv wrappers and are read and written
    /// only through the Get/Set properties below.
    /// </summary>
    private NmssSvInt enemyDeadCount_ =  new NmssSvInt(0);
    private NmssSvInt pvpDeadCount_ = new NmssSvInt(0);
    private NmssSvFloat endTimer_ = new NmssSvFloat(300.0f);

    private int enemyDeadCount
    {
        get { return enemyDeadCount_.Get(); }
        set { enemyDeadCount_.Set(value); }
    }

    private int pvpDeadCount
    {
        get { return pvpDeadCount_.Get(); }
        set { pvpDeadCount_.Set(value); }
    }

    private float endTimer
    {
        get { return endTimer_.Get(); }
        set { endTimer_.Set(value); }
    }

    public override void Restart()
    {
        // State is cleared before base.Restart, so the base restart runs with empty lists, zero
        // counts and a full 300-second timer.
        myAIList.Clear();
        enemyAIList.Clear();
        cameraAI = null;
        enemyDeadCount_.Set(0);
        pvpDeadCount_.Set(0);
        endTimer_.Set(300.0f);

        base.Restart();
    }

    protected override void OnRestart()
    {
        // Pushes the reset timer to the UI at once, so the UI shows 300 before the first Update.
        LevelUIManager.instance.SetTimer(endTimer);
        LevelBase_pvp.instance.Restart();
        LevelResultUIPanel_pvp.instance.Restart();
        base.OnRestart();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        if (!updateEnabled_)
            return;

        if (LevelUIManager.IsFading())
            return;

        if (!isGameOver_)
        {
            // The countdown stops once the match is over, so the value shown on screen freezes.
            endTimer -= Time.deltaTime;
        }

        LevelUIManager.instance.SetTimer(endTimer);

        // Two seconds into the match (the timer falls from 300 to below 298), the camera
        // description is hidden.
        if (endTimer < 298)
        {
            LevelUIManager.instance.SetCameraDesc(false);
        }

        if (pvpDeadCount >= 3 || enemyDeadCount >= 3 || endTimer <= 0f  )
        {
            isGameOver_ = true;

            // GetResult is enemyDeadCount minus pvpDeadCount. For example, 3 enemy deaths against
            // 1 pvp death gives 2 and OnLevelClear, while 1 against 3 gives -2 and OnGameOver.
            // Running out of time is a draw whatever the score.
            if( endTimer <= 0f || GetResult() == 0)
            {
                LevelUIManager.instance.SendMessage("OnDraw");
;           }           
            else if( GetResult() < 0 )
            {
                LevelUIManager.instance.SendMessage("OnGameOver");
            }
            else
            {
                LevelUIManager.instance.SendMessage("OnLevelClear");
            }

            controlEnabled_ = false;
            // Undoes the 0.75 slow-down set in ShowPvPInfo.
            Time.timeScale = 1f;

            return;
            
        }

        //cameraAI가 죽었을때 states에 있는 순서대로의 캐릭터로 돌림
        if (cameraAI != null && cameraAI.IsDead())
        {
            TargetSwitchCamera cam = GetTargetSwitchCamera();

            if (null == cam)
                return;

            if (cam.switchObject == null)
                return;

            // The loop has no break, so every living member is assigned in turn and the last
            // living entry in list order becomes cameraAI. The target is switched only if the
            // camera already has one.
            foreach (AI ai in myAIList)
            {
                if (ai.IsDead() == true)
                    continue;

                cameraAI = ai;
                if (cam.targetObject != null)
                    cam.SwitchTarget(ai.GetRootGameObject());
            }
        }

        
    }

    //카메라 설정
    private TargetSwitchCamera GetTargetSwitchCamera()
    {
        // Reuses any TargetSwitchCamera in the scene. Otherwise it loads the CameraZoom prefab
        // from the asset bundle and shifts it by the start point position, so later calls find the
        // instance made here.
        TargetSwitchCamera camera = FindObjectOfType(typeof(TargetSwitchCamera)) as TargetSwitchCamera;

        if (null == camera)
        {
            //로딩에서 카메라 위치를 초기화하여 시점에대한 수정이 필요하여 prefab을 따로 생성시켜 로딩화면 출력후 보이게 처리
            GameObject prefab = AssetBundleLoader.Load("etc/CameraZoom.prefab", typeof(GameObject)) as GameObject;
			GameObject obj = Object.Instantiate(prefab) as GameObject;

			// start point 방향으로 카메라 오프셋을 이동
			obj.transform.position = obj.transform.position + GetStartPointPosition();

            camera = obj.GetComponent<TargetSwitchCamera>();
        }

        return camera;
    }

    protected override void OnLoadLevelStart()
    {
        // Creates the camera early, during loading, before the AI lists are used.
        GetTargetSwitchCamera();
    }

    //카메라 타겟팅
    protected override void OnLoadLevelComplete()
    {
        TargetSwitchCamera camera = GetTargetSwitchCamera();

        if (null == camera)
            return;

        // Requires at least one entry in myAIList, since GetPvPAI indexes the list without a
        // bounds check.
        cameraAI = GetPvPAI(0);
        GameObject obj = cameraAI.GetRootGameObject();
        camera.InitTarget(obj);

        LevelResultUIPanel_pvp.instance.playerObject = obj;
        DisableLights();
        AttachAudioListener(true);
        PlayBGM();

        StartCoroutine("ShowPvPInfo");

        LoadingMain.OnLoadLevelComplete();
    }

    private IEnumerator ShowPvPInfo()
    {
        LevelUIManager.instance.ShowPVPRoundPanel();

        // WaitForSeconds counts scaled time, and these waits run before timeScale is set to 0.75
        // below.
        yield return new WaitForSeconds(0.5f);
        LevelUIManager.instance.FadeIn();

        yield return new WaitForSeconds(6.0f);
        LevelUIManager.instance.HidePVPRoundPanel();

        yield return new WaitForSeconds(0.25f);

		updateEnabled_ = true;
		controlEnabled_ = true;

        Time.timeScale = 0.75f;

        // These calls throw unless myAIList holds at least three entries; GetEnemyAI returns null
        // for missing entries instead.
        GetPvPAI(0);
        GetPvPAI(1);
        GetPvPAI(2);
        GetEnemyAI(0);
        GetEnemyAI(1);
        GetEnemyAI(2);

		yield break;
    }
    
    public override void SetCameraAI(AI _ai)
    {
        cameraAI = _ai;

        TargetSwitchCamera cam = GetTargetSwitchCamera();
        if (null == cam)
            return;

        if (_ai == null)
            cam.ResetTarget();
        else
            cam.SwitchTarget(_ai.GetRootGameObject());
    }

    public override AI[] GetPvPAIList()
    {
        // ToArray returns a new array, so callers can't change the list through it.
        return myAIList.ToArray();
    }

    public override AI[] GetEnemyAIList()
    {
        return enemyAIList.ToArray();
    }

    public override AI GetPvPAI(int index)
    {
        // Throws for an index outside myAIList, unlike GetEnemyAI, which returns null.
        return myAIList[index];
    }

    public override AI GetEnemyAI(int index)
    {
        if (index < 0 || index >= enemyAIList.Count)
            return null;

        return enemyAIList[index];
    }

    public override void AddMyPvPAI(AI _ai)
    {
        myAIList.Add(_ai);
    }

    public override void AddEnemyPvPAI(AI _ai)
    {
        enemyAIList.Add(_ai);
    }

    public override void AddEnemyDeadCount()
    {
        enemyDeadCount++;
    }

    public override void AddPvPDeadCount()
    {
        pvpDeadCount++;
    }

    public override int GetResult()
    {
        return enemyDeadCount - pvpDeadCount; 
    }

    // public methods are here~
    public override bool IsUpdateEnabled()
    {
        return updateEnabled_;
    }
}
