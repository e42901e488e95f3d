/*
 * Tracks one level's score, coins, kill count and timers, keeping most counters in NmssSvInt or
 * NmssSvFloat holders reached only through Get and Set. The constructor publishes the newest
 * object in the static instance, and Dispose clears it only if it still points here. While
 * enabled, Update adds frame time to both the total and the per-round timer. OnStartRound resets
 * the round timer, and OnEndRound turns it into a bonus. Every score or coin change pushes totals
 * to LevelUIManager, and UpdateStageClearTime compares the rounded total time with the stored
 * best.
 */
using UnityEngine;

public class LevelScoreData : System.IDisposable
{
	public int killCount = 0;
	public bool isCleared = false;
	public bool isDrawed = false;
	public bool autoPlayUsed = false;
	
	public int newClearTime = 0;
	public bool isNewRecord = false;
	
	/// <summary>
	/// Holds whichever LevelScoreData was constructed last, so creating a second one replaces the
	/// first.
	/// </summary>
	public static LevelScoreData instance = null;
	
	NMSSSV.NmssSvInt chestOpenCount_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt firstboxround_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt firsttaground_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt tagCount_ = new NMSSSV.NmssSvInt(0);
	
	public int chestOpenCount {
		set { chestOpenCount_.Set(value);}
		get { return chestOpenCount_.Get();}
	}
	
	public int firstboxround {
		set {firstboxround_.Set(value);}
		get {return firstboxround_.Get();}
	}
	
	public int firsttaground {
		set {firsttaground_.Set(value);}
		get {return firsttaground_.Get();}
	}
	
	public int tagCount {
		set {tagCount_.Set(value);}
		get {return tagCount_.Get();}	
	}
	
	public LevelScoreData()
	{
		instance = this;
	}
	
	~LevelScoreData()
	{
		Dispose();
	}
	
	public void Dispose()
	{
		// The check stops an older object being disposed late from clearing a newer object's
		// registration.
		if (instance == this)
			instance = null;
		// Once Dispose has run, the finalizer is skipped, so the cleanup is not repeated during
		// collection.
		System.GC.SuppressFinalize(this);
	}
	
	public void Update()
	{
		// When enabled is false, both timers freeze, which pauses the clear time and the round
		// bonus countdown.
		if (false==enabled)
			return;
		
		float deltaTime = Time.deltaTime;
		elapsedTime += deltaTime;
		elapsedRoundTime += deltaTime;
	}
	
	NMSSSV.NmssSvInt baseScore_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt bonusScore_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt coin_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvFloat elapsedTime_ = new NMSSSV.NmssSvFloat(0f);
	NMSSSV.NmssSvFloat elapsedRoundTime_ = new NMSSSV.NmssSvFloat(0f);
	public bool enabled = true;
	
	NMSSSV.NmssSvInt _eventMobKillCount = new NMSSSV.NmssSvInt(0);
	
	NMSSSV.NmssSvInt _eventMobKillCount2 = new NMSSSV.NmssSvInt(0);
	
	public int baseScore {
		set { baseScore_.Set(value);}
		get { return baseScore_.Get();}
	}
	
	public int bonusScore {
		set { bonusScore_.Set(value);}
		get { return bonusScore_.Get();}
	}
	
	public int coin {
		set { coin_.Set(value);}
		get { return coin_.Get();}
	}
	
	public float elapsedTime {
		set { elapsedTime_.Set(value);}
		get { return elapsedTime_.Get();}
	}
	
	public float elapsedRoundTime {
		set { elapsedRoundTime_.Set(value);}
		get { return elapsedRoundTime_.Get();}
	}
	
	public int eventMobKillCount {
		set { _eventMobKillCount.Set(value);}
		get { return _eventMobKillCount.Get();}	// 이벤트 몹 처치한 숫자
	}
	
	public int eventMobKillCount2 {
		set { _eventMobKillCount2.Set(value);}
		get { return _eventMobKillCount2.Get();}	// 이벤트 몹 처치한 숫자
	}
	
	public int vipBonusCoin = 0;
	
	public void AddBaseScore(int score)
	{
		// Any value is accepted, including zero or negative, and killCount still goes up by one
		// per call.
		baseScore += score;
		
		// 점수표시 UI 갱신.
		LevelUIManager.instance.SetScore(baseScore+bonusScore);
		
		killCount++;	// 점수를 얻은 몹은 다 죽인 몹이란 가정.
	}
	
	public void AddBonusScore(int score)
	{
		// Zero and negative bonuses are dropped, which is what keeps slow rounds in OnEndRound
		// from lowering the score.
		if (0>=score)
			return;
		
		// 보너스점수 따로 추녀.
		bonusScore += score;
		
		// 점수표시 UI 갱신.
		LevelUIManager.instance.SetScore(baseScore+bonusScore);
	}
	
	public void AddCoin(int addcoin)
	{
		
		// 동전 숫자 추가
		coin += addcoin;
		
		// 점수표시 UI 갱신.
		LevelUIManager.instance.SetCoin(coin);

	}
	
	public void OnStartRound()
	{
		// 라운드별 시도한 장비 기록 정보
		BattleLogManager.RoundStart(LevelRoundData.instance.GetCurrentRound());
		
		// 라운드 시작 시간 기록
		elapsedRoundTime = 0f;
	}
	
	public void OnEndRound()
	{
		const int full=500;// 30초 이내에 라운드 깨면 500점
		const float fullround=30f;
		// The bonus is 500 plus 50 per second under 30: 20s gives 1000, 30s gives 500, 40s gives
		// 0, and 41s gives -50, which is ignored. The cast truncates toward zero.
		int sub = (int)(full + (fullround - elapsedRoundTime) * 50f );
		AddBonusScore( sub );

		// 라운드 종료 보너스
		if ( sub > 0 )
			BattleLogManager.BonusScore( sub );
	}
	
	public void UpdateStageClearTime(int stageIndex)
	{
		int clear = SharedData.GetStageClearTime(stageIndex);
		newClearTime = Mathf.RoundToInt(elapsedTime);
		
		// Only a strictly shorter time counts as a record, so tying the stored time does not save
		// it or report it.
		isNewRecord = (newClearTime<clear);
		if (isNewRecord) {
			SharedData.SetStageClearTime(stageIndex, newClearTime);
			
			// Integer division picks the theme, so stage 30005 falls in theme 3.
			int themeIndex = stageIndex / 10000;
			if (CommonUtil.IsClearedTheme(themeIndex)) {
				Plugins.GameCenter.ReportScore(Plugins.GameCenter.GetDungeonLeaderBoardID(themeIndex), SharedData.GetThemeClearTime(themeIndex));
			}
		}
	}
}
