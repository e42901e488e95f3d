/*
 * Keeps static, lazily filled tables of per-stage data read from JSON text assets through
 * AssetBundleLoader: level text, the mobs of each stage with a reverse mob-to-stage index, drop
 * lists, and stamina cost per stage. Level text is stored only by UpdateStageData and kept
 * AES-encrypted in memory; GetStageData falls back to the bundled level file when no stored copy
 * exists. The other tables load on their first query while empty. GetStageMobList falls back to
 * scanning the level text when mobList.txt has no entry, so it also depends on GetStageName's
 * random choice in survivor mode.
 */
using UnityEngine;

using LitJson;
using System.Text;
using System.Collections.Generic;


public class StageDataManager
{
    /// <summary>
    /// Stage index to stamina cost, filled by UpdateStageCostData; an empty table is what triggers
    /// loading.
    /// </summary>
    static BetterDictionary<int, int> costDic_ = new BetterDictionary<int, int>();

    /// <summary>
    /// Stage text keyed by the index as a string, held only in encrypted form; an entry here takes
    /// priority over the bundled level file.
    /// </summary>
    static Dictionary<string, string> stageTable_ = new Dictionary<string, string>();
    /// <summary>
    /// Filled from mobList.txt and extended with the lists that GetStageMobList2 builds and caches.
    /// </summary>
    static Dictionary<int, List<int>> stageMobList_ = new Dictionary<int, List<int>>();
    /// <summary>
    /// Reverse index from mob id to the stages that list it, each stage recorded at most once per
    /// mob.
    /// </summary>
    static Dictionary<int, List<int>> mobToStageList_ = new Dictionary<int, List<int>>();

    /// <summary>
    /// Every element is a StageDropInfo; the list is typed as object and is cast back by readers.
    /// </summary>
    static Dictionary<int, List<object>> dropInfoTable_ = new Dictionary<int, List<object>>();



    public static string GetStageData(int stageIndex)
    {
        return GetStageData(stageIndex.ToString());
    }

    public static string GetStageData(string stageIndex)
    {
        if (!stageTable_.ContainsKey(stageIndex))
        {
            string n = GetStageName(stageIndex);
            if (string.IsNullOrEmpty(n))
            {
                return null;
            }

            // GetStageName already returns the asset path with ".txt", so it is passed as is.
            TextAsset data = AssetBundleLoader.Load(n, typeof(TextAsset)) as TextAsset;

            return data.text;
        }
        else
        {
            // Stored text is encrypted on write, so it is decrypted on every read.
            return CryptUtil.AESDecrypt(stageTable_[stageIndex]);
        }
    }

    public static void UpdateStageData(string stageIndex, JsonReader reader, string text)
    {
        // 스테이지 데이터 찾기
        int count = 0;


        StringBuilder sb = new StringBuilder(1024);

        // A fresh reader over text is used, so parsing starts at its beginning.
        reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader) && JsonUtil.IsPropertyName(reader, "stage_data"))
            {
                count = 0;

                while (true)
                {
                    // Characters after the property token are copied raw rather than parsed, so a
                    // value that is quoted as a string is taken as its array text.
                    char c = (char)reader.NextChar();

                    // " 데이터는 버림
                    if (c == '"' && sb.Length == 0)
                    {
                        continue;
                    }
                    // Backslashes are dropped, so escaped quotes inside the value become plain
                    // quotes.
                    if (c == '\\')
                    {
                        continue;
                    }


                    sb.Append(c.ToString());

                    // Copying stops when the brackets balance; for [[1,2],[3]] the depth goes 1,
                    // 2, 1, 2, 1, 0 and the loop ends on the last ']'.
                    if (c == '[')
                        count++;
                    else if (c == ']')
                    {
                        count--;

                        if (count <= 0)
                        {
                            break;
                        }
                    }
                }
                // Only the first stage_data property is used.
                break;
            }
        }
        reader.Close();


        // 데이터가 준비됨. 여기서 저장
        UpdateStageData(stageIndex, sb.ToString());
    }

    /// <summary>
    /// Replaces any earlier entry for the same index; the text is encrypted before it is stored.
    /// </summary>
    public static void UpdateStageData(string stageIndex, string stageData)
    {

        if (stageTable_.ContainsKey(stageIndex))
        {
            stageTable_.Remove(stageIndex);
        }

        stageTable_.Add(stageIndex, CryptUtil.AESEncrypt(stageData));
    }

    public static string GetStageName(int stageIndex)
    {
        return GetStageName(stageIndex.ToString());
    }

    /// <summary>
    /// Returns the asset path for a stage's level text, or null when that asset does not load.
    /// </summary>
    public static string GetStageName(string stageIndex)
    {
        string stageName;
        TextAsset t;
        // 생존 모드의 경우, 여러 개의 레벨 중에서 무작위 선택.
        if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            // stageIndex-n 형태의 txt를 로드 시도해 본다. n은 1부터 시작함. 
            // 해당하는 txt가 없을 때까지 로드하며, 로드 실패 시 n 값을 얻어낸 뒤 그 범위 이내에서 난수로 n을 얻어냄.
            // 가령 3이 나왔다면 stageIndex-3를 로드함.
            int n = 1;
            stageName = "text/level/" + stageIndex.ToString() + "-" + n.ToString();

            t = AssetBundleLoader.Load(stageName + ".txt", typeof(TextAsset)) as TextAsset;
            if (t == null)
            {
                // 이럴 경우, 기본 level 로드
                stageName = "text/level/" + stageIndex.ToString();
            }
            else
            {
                // 총 개수를 얻어냄
                while (t != null)
                {
                    // Probing stops at the first missing variant; if -1, -2 and -3 load but -4
                    // does not, n ends at 4 and the integer Random.Range(1, 4) picks 1, 2 or 3.
                    n++;
                    stageName = "text/level/" + stageIndex.ToString() + "-" + n.ToString();
                    t = AssetBundleLoader.Load(stageName + ".txt", typeof(TextAsset)) as TextAsset;
                }
                // 그 중 무작위로 하나를 얻어냄.
                stageName = "text/level/" + stageIndex.ToString() + "-" + Random.Range(1, n).ToString();
            }
        }
        else // 그렇지 않은 경우 통상로직
        {
            stageName = "text/level/" + stageIndex;
        }

        // The chosen path is loaded once more, so null is returned when even the plain level file
        // is missing.
        t = AssetBundleLoader.Load(stageName + ".txt", typeof(TextAsset)) as TextAsset;
        if (t == null)
        {
            return null;
        }

        return stageName + ".txt";
    }

    /// <summary>
    /// Rebuilds both mob tables from scratch, so earlier cached entries are lost.
    /// </summary>
    public static void LoadMobList()
    {
        stageMobList_.Clear();
        mobToStageList_.Clear();

        TextAsset table = AssetBundleLoader.Load("text/data/mobList.txt", typeof(TextAsset)) as TextAsset;
        if (table != null)
        {
            JsonReader r = new JsonReader(table.text);

            int stage_id = 0;
            List<int> mobList = null;
            while (r.Read())
            {
                if (JsonUtil.IsPropertyToken(r))
                {
                    if (JsonUtil.IsPropertyName(r, "stageIndex"))
                    {
                        // The last stage index read stays current for each following mobList until
                        // another stageIndex appears.
                        stage_id = JsonUtil.GetValueInt(r);
                    }
                    else if (JsonUtil.IsPropertyName(r, "mobList"))
                    {
                        mobList = new List<int>();
                        while (r.Read())
                        {
                            if (JsonUtil.IsArrayEndToken(r))
                            {
                                break;
                            }
                            else if (r.Token == JsonToken.Int)
                            {
                                int mob_id = JsonUtil.GetValueInt(r);
                                mobList.Add(mob_id);

                                // Records the reverse link, skipping a stage already listed for
                                // this mob.
                                if (!mobToStageList_.ContainsKey(mob_id))
                                {
                                    mobToStageList_.Add(mob_id, new List<int>());
                                }
                                if (mobToStageList_[mob_id].Contains(stage_id) == false)
                                {
                                    mobToStageList_[mob_id].Add(stage_id);
                                }
                            }
                        }
                    }
                }
                else if (JsonUtil.IsObjectEndToken(r))
                {
                    // Each object end stores the current stage and list; a repeated stage index
                    // makes Dictionary.Add throw.
                    stageMobList_.Add(stage_id, mobList);
                }
            }
        }
    }



    public static void LoadTable()
    {
        // Loads only while the table is empty; a file that yields no entries is read again on
        // every call.
        if (dropInfoTable_.Count != 0)
        {
            return;
        }

        TextAsset table = AssetBundleLoader.Load("text/data/stageDropInfo.txt", typeof(TextAsset)) as TextAsset;

        // Resolves tooltip keys in the drop data to display strings.
        StringDictionary strDic = new StringDictionary("stageDropInfo.txt");

        JsonReader r = new JsonReader(table.text);

        int stage_id = 0;
        while (r.Read())
        {
            // The "stage" property must come before its "drop" array, since ParseDropData is given
            // the last stage id read.
            if (JsonUtil.IsPropertyName(r, "stage"))
            {
                // 스테이지 id 파싱
                stage_id = JsonUtil.GetValueInt(r);
            }
            else if (JsonUtil.IsPropertyName(r, "drop"))
            {
                // 드랍 파싱
                ParseDropData(r, stage_id, strDic);
            }
        }
    }

    /// <summary>
    /// Reads one drop array up to its end, turning each object into a StageDropInfo filled from
    /// type, id and tooltip, and stores the list under stageId.
    /// </summary>
    static void ParseDropData(JsonReader reader, int stageId, StringDictionary dic)
    {
        StageDropInfo info = null;
        List<object> list = new List<object>();

        while (reader.Read())
        {
            // Tokens are matched by their enum names as strings.
            if ("ArrayEnd" == reader.Token.ToString())
            {
                break;
            }
            else if ("ObjectStart" == reader.Token.ToString())
            {
                info = new StageDropInfo();
            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                list.Add(info);
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "type"))
                {
                    info.type = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "id"))
                {
                    info.id = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "tooltip"))
                {
                    info.tooltipMsg = dic.Get(JsonUtil.GetValue(reader));
                }
            }
        }

        // Dictionary.Add throws if the same stage id appears twice in the file.
        dropInfoTable_.Add(stageId, list);
    }

    /// <summary>
    /// Returns a new list holding only drops of type Item, or null for an unknown stage.
    /// </summary>
    public static List<object> GetDropItemData(int stage_id)
    {
        LoadTable();

        if (!dropInfoTable_.ContainsKey(stage_id))
        {
            return null;
        }

        List<object> n = new List<object>();

        List<object> li = dropInfoTable_[stage_id];
        // Every stored element is cast to StageDropInfo here.
        foreach (StageDropInfo s in li)
        {
            if (s.type == (int)StageDropInfo.DropType.Item)
            {
                n.Add(s);
            }
        }
        return n;
    }

    public static List<object> GetDropData(int stage_id)
    {
        LoadTable();

        if (!dropInfoTable_.ContainsKey(stage_id))
        {
            return null;
        }

        // The stored list itself is returned, so changes by the caller alter the cache.
        return dropInfoTable_[stage_id];
    }

    /* 관련된 몹 리스트를 반환 */
    public static List<int> GetStageMobList(int stageIndex)
    {
        // Loads on first use; the recursive call runs at most once because the table is then
        // non-empty.
        if (stageMobList_.Count == 0)
        {
            LoadMobList();
            if (stageMobList_.Count != 0)
            {
                return GetStageMobList(stageIndex);
            }
        }

        if (stageMobList_.ContainsKey(stageIndex))
        {
            return stageMobList_[stageIndex];
        }
        else
        {
            // Stages missing from mobList.txt get a list derived from their level text.
            return GetStageMobList2(stageIndex);
        }
    }

    // 몹 리스트를 로드하기 위해 스테이지를 로드해야 하는데 이것이 로드에 문제를 발생시킬 수 있는 가능성이 있음
    static List<int> GetStageMobList2(int stageIndex)
    {
        // A set drops duplicate mob ids that occur many times in the level text.
        HashSet<int> li = new HashSet<int>();

        string text = StageDataManager.GetStageData(stageIndex);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "mob"))
                {
                    // Every "mob" property anywhere in the level text counts, at any depth.
                    li.Add(JsonUtil.GetValueInt(reader));
                }
            }
        }


        List<int> ret = new List<int>();

        // HashSet enumeration order is unspecified, so when more than six mobs qualify, which six
        // are kept is not chosen by grade.
        foreach (int n in li)
        {
            if (CharacterDataManager.IsBox(n))
            {
                continue;
            }

            // 몬스터 중 이벤트 몹 제거
            if (CharacterDataManager.IsEventMob(n))
            {
                continue;
            }

            ret.Add(n);

            // At most six mobs are kept; boxes and event mobs are skipped and do not count toward
            // the six.
            if (ret.Count >= 6)
            {
                break;
            }
        }

        // 등급순으로 정렬
        ret.Sort(MobSortFunc);

        // 저장
        stageMobList_.Add(stageIndex, ret);

        // The sorted list is cached so later calls skip parsing; a null result for missing text is
        // not cached.
        return ret;
    }


    /* 이 몹 ID가 링크된 스테이지의 ID 리스트를 반환 */
    public static List<int> GetStageByMobId(int id)
    {
        // Loads on first use; returns null for a mob that no stage lists.
        if (mobToStageList_.Count == 0)
        {
            LoadMobList();
        }

        if (mobToStageList_.ContainsKey(id) == false)
        {
            return null;
        }

        return mobToStageList_[id];
    }

	/// <summary>
	/// Sorts by ascending grade, then by id; grades 2 and 1 put the grade-1 mob first, and two
	/// grade-1 mobs with ids 7 and 3 go 3, 7.
	/// </summary>
	static int MobSortFunc(int mobid1, int mobid2)
	{
        int grade1 = CharacterDataManager.GetCharacterGrade(mobid1);
        int grade2 = CharacterDataManager.GetCharacterGrade(mobid2);

        if (grade1 == grade2)
        {
            return mobid1.CompareTo(mobid2);
        }

        return grade1.CompareTo(grade2);
	}




    /* 스테이지 체력 데이터 */
    public static int GetStageCostData(int stageIndex)
    {
        // Loads on first use only; later file changes are not picked up.
        if (costDic_.Count == 0)
        {
            UpdateStageCostData();
        }


        int iret = -1;

        // A missing stage is logged; stage 0 returns -1 at once, and other stages fall through to
        // the scan, which also ends with -1.
        if (costDic_.ContainsKey(stageIndex) == false)
        {
            Debug.LogError("[GetStageCostData] : " + stageIndex);
            if (stageIndex == 0)
            {
                return -1;
            }
        }

        // Scans the indexed Keys and Values in parallel for the matching stage.
        for (int i = 0; i < costDic_.Count; i++)
        {
            if (costDic_.Keys[i] == stageIndex)
            {
                iret = costDic_.Values[i];
                break;
            }
        }

        return iret;
    }

    // 스테이지 체력 소모 데이터 로드
    public static void UpdateStageCostData()
    {
        // Each JSON object supplies one stage and cost pair; nothing is loaded if the asset is
        // missing.
        TextAsset table = AssetBundleLoader.Load("text/data/stageStaminaConsumption.txt", typeof(TextAsset)) as TextAsset;
        if (table != null)
        {
            int tmp_dic1 = 0;//stage_id
            int tmp_dic2 = 0;//cost

            JsonReader r = new JsonReader(table.text);

            while (r.Read())
            {
                // An object end flushes the pair gathered so far and resets it for the next
                // object.
                if (JsonUtil.IsObjectEndToken(r))
                {
                    // Objects with no stage, or stage 0, are skipped.
                    if (tmp_dic1 != 0)
                    {
                        costDic_.Add(tmp_dic1, tmp_dic2);
                    }
                    tmp_dic1 = 0;
                    tmp_dic2 = 0;
                }
                if (r.Token == JsonToken.PropertyName)
                {
                    if (JsonUtil.IsPropertyName(r, "stage"))
                    {
                        tmp_dic1 = JsonUtil.GetValueInt(r);
                    }
                    if (JsonUtil.IsPropertyName(r, "cost"))
                    {
                        tmp_dic2 = JsonUtil.GetValueInt(r);
                    }
                }
            }
        }
    }
}
