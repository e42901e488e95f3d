/*
 * Loads reward rows from a JSON text asset, sorts them into rank and participation lists for each
 * game mode and league, and then picks or shows the rows a player qualifies for. LoadData must run
 * first. It fills the nine buckets that GetCurrentReward and SetPrefabList read. SetGamesReward
 * picks the mode and league, OnCategoryList picks which list the grid shows, and SetRankData
 * stores the rank, rank percentage and play count that each score range is matched against through
 * RewardMatchData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

// 게임 판별 id
// 20XXXX 생존전
// 30XXXX 팀대전
// 40XXXX 보스전
// 50XXXX 밸런타인 보낸것
// 60XXXX 밸런타인 받은것
// XX0000 리그 구분 1:브론즈, 2:실버, 3:골드
// XXXXX 항목 구분 1:Rank로 주어지는 보상 일정 퍼센트 이내면 받는 상이 다름
// XXXX 점수 구분 1:100만 점에 2:200만 점에 3:500만 점에 보상받는 항목 구분

public class GamesRewardData
{
    public int id;
    public int[] type;
    public int[] qty;
    public string desc;
    /// <summary>
    /// Defaults to "0" when a row has no score property. As a participation range, that single
    /// value matches any play count of zero or more.
    /// </summary>
    public string score = "0";
    /// <summary>
    /// Mode, league and category are digits of id. For 221000, mode is GAME_MODE value 1 (2 − 1),
    /// leagueTab is 21000 / 10000 = 2 and category is 1000 / 1000 = 1.
    /// </summary>
    public GAME_MODE mode { get { return (GAME_MODE)(id / 100000 - 1); } }
    public int leagueTab { get { return (id % 100000) / 10000; } }
    public int category { get { return (id % 10000) / 1000; } }
}

/// <summary>
/// Parsed form of a score string, either a single value or "min~max". A "%" anywhere in the text
/// makes the bounds apply to rank percentage instead of rank.
/// </summary>
public class RewardMatchData
{
    public bool isPersentage = false;
    public float slotIndex = float.MinValue;
    public int min = -1;
    public int max = -1;
    public RewardMatchData(string text)
    {
        // "1~10%" splits into {"1","10"} and "5" into {"5"}. Any other number of pieces leaves min
        // and max at -1, and a non-numeric piece makes Convert throw.
        string[] tmp = text.Split(new string[] { "~", string.Empty, "%" }, StringSplitOptions.RemoveEmptyEntries);

        if (tmp.Length == 1)
        {
            min = max = Convert.ToInt32(tmp[0]);
        }
        else if (tmp.Length == 2)
        {
            min = Convert.ToInt32(tmp[0]);
            max = Convert.ToInt32(tmp[1]);
        }

        if (text.IndexOf('%') != -1)
        {
            isPersentage = true;
        }
    }

    public float isMatching(int rank, float rankPer)
    {
        if (isPersentage == false)
        {
            if (rank >= min && rank <= max)
            {
                return slotIndex;
            }
        }
        else
        {
            if (rankPer >= min && rankPer <= max)
            {
                return slotIndex;
            }
        }

        return int.MinValue;
    }

    public bool isMatchingBoolean(int rank, float rankPer)
    {
        // Rank 0 never matches, even when the range includes 0.
        if (rank == 0)
            return false;

        if (isPersentage == false)
        {
            if (rank >= min && rank <= max) { return true; }
        }
        else
        {
            // The percentage is floored before the comparison, so 10.7 counts as 10 and falls
            // inside "1~10%".
            var per = Mathf.Floor(rankPer);
            if (min <= per && per <= max) { return true; }
        }

        return false;
    }

    public bool isPlayCountBoolean(int playCount)
    {
        if (playCount >= this.min && playCount <= this.max)
        {
            return true;
        }

        // A single-value range works as a threshold: "30" matches a play count of 45 here, while
        // "10~20" rejects 25.
        if (min == max && playCount >= max)
        {
            return true;
        }

        return false;
    }
}


public class GamesReward : MonoBehaviour
{
    public UILabel titleLabel;
    public UICustomCheckbox[] checkBox;
    public GameObject prefab;    
    public GameObject prefab_New;
    
    private UICustomGrid grid_;
    private GAME_MODE mode_ = GAME_MODE.SURVIVOR;

    private int curPlayCount = 0;

    private class rewardInfo
    {
        public List<object> rankRewardList = new List<object>();
        public List<object> participationRewardList = new List<object>();
    }

    /// <summary>
    /// Nine buckets, three leagues for each of three modes, indexed mode * 3 + (league - 1) and
    /// filled by LoadData.
    /// </summary>
    rewardInfo[] rewardInfoList = new rewardInfo[3 * 3];


    /// <summary>
    /// Set from the first checked checkbox by OnCategoryList.
    /// </summary>
    private int category_ = 1;//순위1, 참여2

    private int leagueTab_ = 1; //브론즈, 실버, 골드

    /// <summary>
    /// Both stay at their minimum until SetRankData runs, so rank matching only means something
    /// after that call.
    /// </summary>
    private int curRank= int.MinValue;
    private float curRankPer = float.MinValue;

    void Awake()
    {
        grid_ = GetComponent<UICustomGrid>();
    }

    public void SetGamesReward(GAME_MODE mode, int league = 0)
    {
        mode_ = mode;
        leagueTab_ = league;

        // League 0 uses the title key with no league suffix, such as "GAMEMODEREWARD1" instead of
        // "GAMEMODEREWARD1_2". GetCurrentRewardInfo returns null for league 0, so no list is
        // shown.
        if (leagueTab_ == 0)
        {
            titleLabel.text = Localization.Localize("GAMEMODEREWARD" + (int)mode_);
        }
        else
        {
            titleLabel.text = Localization.Localize("GAMEMODEREWARD" + (int)mode_ + "_" + league);
        }
    }

    private rewardInfo GetCurrentRewardInfo(GAME_MODE gameMode, int league)
    {
        if (league == 0) //리그 미사용
            return null;

        // Any other mode maps to index 6. For leagues 1 and up, its infoIndex of 18 or more is
        // outside the nine-slot array, so the method returns null.
        int gameModeIndex = 0;
        if (gameMode == GAME_MODE.SURVIVOR)
            gameModeIndex = 0;
        else if (gameMode == GAME_MODE.PVP)
            gameModeIndex = 1;
        else if (gameMode == GAME_MODE.BOSS)
            gameModeIndex = 2;
        else
            gameModeIndex = 6;


        int infoIndex = gameModeIndex * 3 + (league - 1); //블론즈: 1 실버: 2, 골드: 3
        if (0 <= infoIndex && infoIndex < rewardInfoList.Length)
            return rewardInfoList[infoIndex];

        return null;
    }

    public void LoadData()
    {
        // The buckets are recreated, so calling LoadData again replaces the earlier rows instead
        // of adding to them.
        for (int i = 0; i < rewardInfoList.Length; i++)
        {
            rewardInfoList[i] = new rewardInfo();
        }

        {
            // Each description value in the data is a key that is looked up in this dictionary.
            StringDictionary dic = new StringDictionary("gamesReward.txt");
            TextAsset missionText = AssetBundleLoader.Load("text/data/gamesReward.txt", typeof(TextAsset)) as TextAsset;

            JsonReader reader = new JsonReader(missionText.text);
            GamesRewardData data = null;


            while (reader.Read())
            {
                // Fields may appear in any order inside a row, because mode, league and category
                // are derived from id only when the object ends.
                if ("ObjectStart" == reader.Token.ToString())
                {
                    data = new GamesRewardData();
                }
                else if ("ObjectEnd" == reader.Token.ToString())
                {
                    // Rows are dropped if their league is 0, their mode has no bucket, or their
                    // category is not 1 or 2.
                    rewardInfo info = GetCurrentRewardInfo(data.mode, data.leagueTab);
                    if (info != null)
                    {
                        if (data.category == 1)
                            info.rankRewardList.Add(data); //순위 보상
                        else if (data.category == 2)
                            info.participationRewardList.Add(data); //참여율 보상
                    }
                }
                else if ("PropertyName" == reader.Token.ToString())
                {
                    if (JsonUtil.IsPropertyName(reader, "id")) { data.id = JsonUtil.GetValueInt(reader); continue; }
                    if (JsonUtil.IsPropertyName(reader, "description")) { data.desc = dic.Get(JsonUtil.GetValue(reader)); continue; }
                    if (JsonUtil.IsPropertyName(reader, "item_type")) { data.type = CommonUtil.ParseStrToIntArray(",", JsonUtil.GetValue(reader)); continue; }
                    if (JsonUtil.IsPropertyName(reader, "qty")) { data.qty = CommonUtil.ParseStrToIntArray(",", JsonUtil.GetValue(reader)); continue; }
                    if (JsonUtil.IsPropertyName(reader, "score")) { data.score = JsonUtil.GetValue(reader); continue; }
                }
            }
        }
    }

    public void GetCurrentReward(ref GamesRewardData _participationReward, ref GamesRewardData _rankReward)
    {
        GetCurrentReward(ref _participationReward, ref _rankReward, mode_, leagueTab_);
    }

    public void GetCurrentReward(ref GamesRewardData _participationReward, ref GamesRewardData _rankReward, GAME_MODE mode, int leagueTab)
    {
        // Both outputs are cleared first, so a missing bucket or a list with no matching row
        // leaves them null.
        _participationReward = null;
        _rankReward = null;

        rewardInfo info = GetCurrentRewardInfo(mode, leagueTab);
        if (info == null) return;

        // The first qualifying row in file order wins, so row order in gamesReward.txt decides
        // priority when ranges overlap.
        foreach (object m in info.participationRewardList)
        {
            var data = m as GamesRewardData;
            if (data != null && PlayCountDataBoolean(data.score))
            {
                _participationReward = data;
                break;
            }
        }

        foreach (object m in info.rankRewardList)
        {
            var data = m as GamesRewardData;
            if (data != null && MatchDataBoolean(data.score))
            {
                _rankReward = data;
                break;
            }
        }
    }

    public void SetPrefabList()
    {
        rewardInfo info = GetCurrentRewardInfo(mode_, leagueTab_);
        if (info == null) return;


        List<object> list = null;

        // Any other value of category_ leaves list null and the grid untouched.
        if (category_ == 1)
            list = info.rankRewardList;
        else if (category_ == 2)
            list = info.participationRewardList;

        // An empty list also leaves the grid showing its previous rows.
        if (list != null && list.Count > 0)
        {
            grid_.Clear();
            grid_.SetDataList(prefab, list);
            grid_.repositionNow = true;
        }

    }

    private void OnCategoryList()
    {
        // Takes the first checked box, where index 0 means rank rewards and index 1 means
        // participation. If no box is checked, category_ keeps its value.
        for (int i = 0; i < checkBox.Length; i++)
        {
            if (checkBox[i].isChecked == true)
            {
                category_ = i + 1;
                break;
            }
        }        
        SetPrefabList();
    }

    private void SetCategor(int id)
    {
        checkBox[id].isChecked = true;
    }

    void Update()
    {
        // The back key hides this UI by deactivating the GameObject of the nearest UICamera among
        // the parents.
        if (CommonUtil.IsBackKeyPressed(this.gameObject))
            NGUITools.FindInParents<UICamera>(gameObject).gameObject.SetActive(false);
    }

    void AddMatchData(string text, int slotIndex)
    {        
        RewardMatchData newRewardMtchData = new RewardMatchData(text);
        if (newRewardMtchData != null)
        {
            newRewardMtchData.slotIndex = slotIndex;
        }
    }

    private bool MatchDataBoolean(string text)
    {
        // The score string is parsed again on every call.
        RewardMatchData newRewardMtchData = new RewardMatchData(text);

        if (newRewardMtchData.isMatchingBoolean(curRank, curRankPer))
        {
            return true;
        }

       return false;
    }

    private bool PlayCountDataBoolean(string text)
    {
        RewardMatchData newRewardMtchData = new RewardMatchData(text);

        if (newRewardMtchData.isPlayCountBoolean(curPlayCount) == true)
        {
            return true;
        }

        return false;
    }    


    /// <summary>
    /// Must be called before GetCurrentReward so that matching uses this player's values.
    /// </summary>
    public void SetRankData(int curRank_, float curRankPer_, int playCount_)
    {
        curRank = curRank_;
        curRankPer = curRankPer_;
        curPlayCount = playCount_;
    }

}
