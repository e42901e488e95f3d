/*
 * Shows one theme page. UpdateUI destroys the previous monster cells and creates one
 * HistoryMonsterSlot per id in the theme's character list. The cells are placed in rows of nine,
 * and the theme's label and icon are set. Evolve and degeneration clicks are passed to the cells
 * in order until one holds the target character.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using Rappelz;

public class HistoryThemeSlot : MonoBehaviour
{
    public UILabel themeLabel;
    public UISprite themeIcon;
    public GameObject prefab;

    CharacterTheme _theme;

    /// <summary>
    /// Holds the cells that UpdateList creates; removeSlotList destroys and empties them before
    /// each rebuild.
    /// </summary>
    List<GameObject> slotList = new List<GameObject>();

    void Awake()
    {

    }

    void UpdateList()
    {
        removeSlotList();

        // The first cell sits at (85, -104), and each next cell steps 170 to the right. After
        // every ninth cell, x returns to 85 and y drops by 212. For example, the tenth cell lands
        // at (85, -316).
        Vector3 pos = new Vector3(85, -104, 0);

        int i = 0;
        List<int> list = CharacterDataManager.GetCharacterListByTheme(_theme);
        foreach (int id in list)
        {
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localPosition = pos;
            obj.transform.localScale = Vector3.one * 2;
            // A negative id hides its cell through SetData, but the cell still takes up a
            // position.
            obj.GetComponent<HistoryMonsterSlot>().SetData(id, _theme); 
            slotList.Add(obj);

            if ((++i % 9) == 0)
            {
                pos.x = 85;
                pos.y -= 212;
            }
            else
            {
                pos.x += 170;
            }
        }
    }

    void removeSlotList()
    {
        foreach (GameObject obj in slotList)
        {
            // Old cells are destroyed at once rather than at frame end, so they do not linger
            // beside the new ones.
            DestroyImmediate(obj);
        }

        slotList.Clear();
    }

    public void UpdateUI(CharacterTheme theme)
    {
        // UpdateList reads _theme, so the theme must be stored first.
        _theme = theme;
        UpdateList();

        themeLabel.text = getHistoryThemeSlotLabel(_theme);
        themeIcon.spriteName = getHistoryThemeSlotIcon(_theme);
    }

    void SortList(ref List<int> list)
    {
        List<List<int>> list_rooms = new List<List<int>>();
        Dictionary<int, int> rooms_index = new Dictionary<int, int>();

        for (int i = 0; i < list.Count; i++)
        {
            int id = list[i];
            int room_num = FindRoomNumber(rooms_index, id);
            if (room_num < 0)
            {
                room_num = list_rooms.Count;
                list_rooms.Add(new List<int>());
            }

            InsertRoomNumber(rooms_index, id, room_num);

            if (list_rooms[room_num].Contains(id) == false)
                list_rooms[room_num].Add(id);
        }
        list.Clear();
        list_rooms.Sort(SortRoom);
        for (int i = 0; i < list_rooms.Count; i++)
        {
            list_rooms[i].Sort(SortRoom);

            for (int j = 0; j < list_rooms[i].Count; j++)
            {
                list.Add(list_rooms[i][j]);
            }
        }
    }

    int FindRoomNumber(Dictionary<int, int> rooms_index, int id)
    {
        do
        {
            if (rooms_index.ContainsKey(id))
            {
                return rooms_index[id];
            }
            id = CharacterDataManager.GetCharacterEvolveID(id);
        }
        while (id > 0);

        return -1;
    }

    void InsertRoomNumber(Dictionary<int, int> rooms_index, int id, int room_number)
    {
        do
        {
            if (rooms_index.ContainsKey(id) == false)
            {
                rooms_index.Add(id, room_number);
            }
            id = CharacterDataManager.GetCharacterEvolveID(id);
        }
        while (id > 0);
    }

    /// <summary>
    /// Asks each cell, in order, whether it holds the degeneration target of
    /// HistoryMain.characterinInfo. The first match clicks itself and the search stops. With no
    /// cells, nothing happens.
    /// </summary>
    void OnClickDegenerationMonster(GameObject obj)
    {
        if (slotList.Count == 0)
            return;

        foreach (GameObject obj_slot in slotList)
        {
            HistoryMonsterSlot slot = null;
            slot = obj_slot.GetComponent<HistoryMonsterSlot>();

            if(slot.OpenSelectCharacter(false))
            {
                break;
            }
        }
    }
    void OnClickEvolveMonster(GameObject obj)
    {
        if (slotList.Count == 0)
            return;

        foreach (GameObject obj_slot in slotList)
        {
            HistoryMonsterSlot slot = null;
            slot = obj_slot.GetComponent<HistoryMonsterSlot>();

            if(slot.OpenSelectCharacter(true))
            {
                break;
            }
        }
    }
    /// <summary>
    /// Orders lists by size, shorter first; lists of equal size compare equal.
    /// </summary>
    public static int SortRoom(List<int> a, List<int> b)
    {
        if (a.Count < b.Count)
        {
            return -1;
        }
        else if (a.Count > b.Count)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Orders ids by grade, lowest first, then by id. For example, grade 3 id 40 comes before grade
    /// 3 id 52, and both come after any grade 2 id.
    /// </summary>
    public static int SortRoom(int a, int b)
    {
        int grade1 = CharacterDataManager.GetCharacterGrade(a);
        int grade2 = CharacterDataManager.GetCharacterGrade(b);
        if (grade1 < grade2)
        {
            return -1;
        }
        else if (grade1 > grade2)
        {
            return 1;
        }

        if (a < b)
        {
            return -1;
        }
        else if (a > b)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Themes not listed here get an empty sprite name, and getHistoryThemeSlotLabel likewise
    /// returns an empty label.
    /// </summary>
    string getHistoryThemeSlotIcon(CharacterTheme theme)
    {
        switch (theme)
        {            
            case CharacterTheme.Crystal:
                return "ico_shop";
            case CharacterTheme.Nature:
                return "ico_theme_nature";
            case CharacterTheme.Water:
                return "ico_theme_swamp";
            case CharacterTheme.Darkness:
                return "ico_theme_darkness";
            case CharacterTheme.Fire:
                return "ico_theme_flame";
            case CharacterTheme.Star:
                return "ico_theme_star";
            case CharacterTheme.Hero:
                return "ico_theme_hero";
            case CharacterTheme.Event:
                return "ico_theme_balloons";
            case CharacterTheme.Daily:
                return "ico_theme_dailydungeon_0";            
            case CharacterTheme.Premium:
                return "ico_theme_premium";         
            case CharacterTheme.GameModeReward:
                return "ico_theme_special";
            default:
                return string.Empty;
        }
    }

    string getHistoryThemeSlotLabel(CharacterTheme theme)
    {
        switch (theme)
        {
            case CharacterTheme.Crystal:
                return Localization.LocalizeStaticCDN("COMMON58");
            case CharacterTheme.Nature:
                return Localization.LocalizeStaticCDN("COMMON51");
            case CharacterTheme.Water:
                return Localization.LocalizeStaticCDN("COMMON52");
            case CharacterTheme.Darkness:
                return Localization.LocalizeStaticCDN("COMMON53");
            case CharacterTheme.Fire:
                return Localization.LocalizeStaticCDN("COMMON54");
            case CharacterTheme.Star:
                return Localization.LocalizeStaticCDN("COMMON55");
            case CharacterTheme.Hero:
                return Localization.LocalizeStaticCDN("COMMON56");
            case CharacterTheme.Event:
                return Localization.LocalizeStaticCDN("COMMON57");
            case CharacterTheme.Daily:
                return Localization.LocalizeStaticCDN("COMMON72");
            case CharacterTheme.Premium:
                return Localization.LocalizeStaticCDN("COMMON73");

            case CharacterTheme.GameModeReward:
                return Localization.LocalizeStaticCDN("COMMON74");
            default:
                return string.Empty;
        }
    }
}
