/*
 * Drives the history scene through shared static state and event-manager events. The static fields
 * curTheme, eOpenType and characterinInfo carry the chosen theme and character between this class
 * and the slot scripts. Selecting a slot fills the info panel with the character's max-level
 * stats, skills, upgrade icons and source list. A dungeon source click opens the dungeon camera
 * with the rooms tied to that character. The public static OpenStartTheme picks curTheme from the
 * open path. InitThemeTab hides tabs for themes with no characters and packs the visible tabs side
 * by side.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using Rappelz;

[SceneMain(LobbyScene.History)]
public class HistoryMain : SceneMain<HistoryMain>
{

    public GameObject characterInfo;
    public UICamera infoCamera;
    public UICamera dungeonCamera;
    public LobbyCharacterView characterView;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UIImageGauge gradeGauge;
    public UILabel atkTypeLabel;
    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;
    public MyCharacterSkillIcons skillIcons;
    public UISprite maxLevelSprite;
    public UILabel countLabel;
    public UIPanel listPanel;
    public HistoryList _historyList;
    public GameObject SummonInfo;
    public HistoryThemeTab[] tabList;
    public HistoryUpgradeIcon[] upgradeIcon;
    public HistorySourceList sourceList;
    public HistoryDungeonList dungeonList;
    /// <summary>
    /// Set by SetOpenPathCharacter and OpenPathClear, and reset by OpenStartTheme.
    /// HistoryMonsterSlot.SetData reads it to auto-open the matching character.
    /// </summary>
    public static eHistoryOpenPath eOpenType;
    /// <summary>
    /// Id of the character shown in the info panel, with 0 meaning none. HistoryMonsterSlot,
    /// HistorySourceList and OpenDungoenCamera all read it.
    /// </summary>
    public static int characterinInfo;

    /// <summary>
    /// Shared with HistoryList, which replaces it on a tab event, and with OpenStartTheme.
    /// </summary>
    public static CharacterTheme curTheme = CharacterTheme.Premium;

    protected override void Awake()
    {
        base.Awake();
        // The list panel stays hidden from Awake until Start, which runs after the listeners below
        // are registered.
        listPanel.gameObject.SetActive(false);
    }


    // Use this for initialization
    void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SELECT_HISTORY_SLOT, gameObject, "SelectCharacter");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_HISTORY_DUNGEON, gameObject, "OpenDungoenCamera");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_HISTORY_INFOCAMERA_CHANGED, gameObject, "CloseInfoAndDungeonCamera");

        listPanel.gameObject.SetActive(true);

        UpdateCount();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // OnEnable runs before Start, so on first load the count and list are refreshed here and
        // again in Start; on later enables only here.
        UpdateUI();
        InitThemeTab();
    }

    void OnDisable()
    {

    }

    void OnBack()
    {
		CharacterDataManager.SetHistoryNew(-1, false);
    }

    void UpdateUI()
    {
        UpdateCount();
    }


    void SelectCharacter(CustomEventObj evt)
    {
        // The id comes from the event's "id" argument, which HistoryMonsterSlot.OnClick,
        // onSelectDegeneration and onSelectEvolve all send.
        int id = (int)evt.arguments["id"];

        Debug.Log("[History] SelectCharacter()_ID_" + id);

        characterinInfo = id;

        characterInfo.SetActive(true);
        infoCamera.gameObject.SetActive(true);
        characterView.LoadCharacter(1, id, false);

		// Level and stats are always shown at the character's max level, not at any level the
		// player owns.
		levelLabel.text = Localization.Localize("PRIVETOR_COMMON_LEVEL") + CharacterDataManager.GetMaxLevel(id);
		nameLabel.text = CharacterDataManager.GetCharacterName(id);
		atkTypeLabel.text = Localization.Localize("ATKTYPE"+(int)CharacterDataManager.GetAttackType(id));
        gradeGauge.SetCharacter(id);
        
        sStatusData status = CharacterDataManager.GetStatusData(-1, id, CharacterDataManager.GetMaxLevel(id), CharacterType.Player, false);
        
		hpLabel.text = status.hp.ToString();
		atkLabel.text = status.atk.ToString();
		defLabel.text = status.def.ToString();
        
        skillIcons.UpdateUI(id);
        maxLevelSprite.gameObject.SetActive(CharacterDataManager.IsHistoryMaxLv(id));
        SummonInfo.SetActive(SummonsDataManager.instance.characterTable_.ContainsKey(id));

        // upgradeIcon needs at least three entries: index 0 shows the character itself, 1 its
        // degeneration id, and 2 its evolve id. A null entry is skipped.
        if(upgradeIcon[0])
        {
            upgradeIcon[0].SetData(id);
        }
        if(upgradeIcon[1])
        {
            upgradeIcon[1].SetData(CharacterDataManager.GetCharacterDegenerationID(id));
        }
        if(upgradeIcon[2])
        {
            upgradeIcon[2].SetData(CharacterDataManager.GetCharacterEvolveID(id));
        }

        // HistorySourceList reads characterinInfo, so this call must come after the assignment
        // above.
        sourceList.UpdateList();
    }


    void OpenDungoenCamera(CustomEventObj evt)
    {
        dungeonCamera.gameObject.SetActive(true);
        // HistorySourceSlot sends this event only for the dungeon and summon-dungeon sources. Any
        // other type leaves rooms empty.
        eSourceType type = (eSourceType)(int)evt.arguments["type"];

        List<int> rooms = new List<int>();

        if(type == eSourceType.eSOURCETYPE_DUNGEON)
        {
            rooms = StageDataManager.GetStageByMobId(characterinInfo);
        }
        else if(type == eSourceType.eSOURCETYPE_SUMMON_DUNGEON)
        {
            sSummonsData summon = new sSummonsData();
            SummonsDataManager.instance.characterTable_.TryGetValue(characterinInfo,out summon);
            // Zero entries in acquire_spot are skipped; for example, {0, 1203, 0} yields the
            // single room 1203.
            for(int i=0;i<summon.acquire_spot.Length;i++)
            {
                if(summon.acquire_spot[i] != 0)
                    rooms.Add(summon.acquire_spot[i]);
            }
        }

        dungeonList.UpdateList(rooms);
    }
    
    void UpdateCount()
    {
        // LOBBY11 is used as a format string, with the opened count and the total count as its two
        // arguments.
        countLabel.text = string.Format(Localization.Localize("LOBBY11"), CharacterDataManager.GetOpenedCharacterCount(), CharacterDataManager.GetTotalHistoryMonster());
        if (_historyList != null)
        {
			_historyList.UpdateUI();
        }
    }

    void InitThemeTab()
    {
        if (tabList.Length == 0)
            return;

        // With a single tab there is no spacing to measure, so tabs keep their places. With two or
        // more, the distance between the first two tabs becomes the step.
        bool resizeCell = tabList.Length >= 2;
        
        Vector3 startPos = tabList[0].gameObject.transform.localPosition;
        float startPosX = startPos.x;
        float gapX = resizeCell ? tabList[1].gameObject.transform.localPosition.x - startPos.x : 0;

        int nAppearCount = 0;

        for (int i = 0; i < tabList.Length; i++)
        {
            HistoryThemeTab theme = tabList[i];

            if(CharacterDataManager.GetCharacterListByTheme(theme.theme).Count > 0) 
            {
                theme.gameObject.SetActive(true);
                // Each visible tab also registers its own object for slot-selection events.
                SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SELECT_HISTORY_SLOT, theme.gameObject, "SelectCharacter");

                if(resizeCell) 
                {
                    // Example: the first tab is at x=0 and the second at x=150. If the second
                    // theme has no characters, the third tab moves to x=150, so visible tabs leave
                    // no gaps.
                    startPos.x = startPosX + nAppearCount * gapX;
                    theme.gameObject.transform.localPosition = startPos;
                    ++nAppearCount;
                }
            }
            else
            {
                theme.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The back key closes only the info panel and its camera, and only while the panel is
        // shown.
        if (characterInfo.activeSelf && CommonUtil.IsBackKeyPressed(characterInfo))
        {
            characterInfo.SetActive(false);
            infoCamera.gameObject.SetActive(false);
        }
    }

    #region External Functions
 	

    public static void OpenStartTheme()
    {
 		// On the character path, the theme comes from the stored character. With no character
 		// stored, it falls back to the default path and leaves curTheme unchanged.
 		if(eOpenType == eHistoryOpenPath.eOPENPATH_CHARACTER_OPEN) // character
		{
			if(characterinInfo == 0)
			{
				eOpenType = eHistoryOpenPath.eOPENPATH_DEFAULT;
				Debug.Log("HistoryMain::OpenStartTheme() openType.character None.");
				return;
			}

			curTheme = CharacterDataManager.GetCharacterTheme(characterinInfo);
		}
 		else
		{
			eOpenType = eHistoryOpenPath.eOPENPATH_DEFAULT;
			// Otherwise, the first theme in this order that has a new entry becomes curTheme. If
			// none has one, curTheme keeps its previous value.
			CharacterTheme[] checker = new CharacterTheme[] { CharacterTheme.Premium, CharacterTheme.GameModeReward, CharacterTheme.Crystal, 
					CharacterTheme.Nature, CharacterTheme.Water, CharacterTheme.Darkness, 
					CharacterTheme.Fire, CharacterTheme.Star, CharacterTheme.Hero};
		
			for(int i = 0; i < checker.Length; ++i)
			{
				if(CharacterDataManager.GetHistoryNewTheme(checker[i]))
				{
					curTheme = checker[i];
					break;
				}
			}
		}
    }

    void onSelectDegeneration()
    {
        // Ids below 1 are treated as having no target, so no event is sent.
        if (CharacterDataManager.GetCharacterDegenerationID(characterinInfo) < 1)
            return;
        // Re-sends the slot-selection event with the related id, so SelectCharacter refills the
        // info panel as if that slot had been clicked.
        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SELECT_HISTORY_SLOT);
        evt.arguments.Add("transform", transform);
        evt.arguments.Add("id", CharacterDataManager.GetCharacterDegenerationID(characterinInfo));
        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
    }

    void onSelectEvolve()
    {
        if (CharacterDataManager.GetCharacterEvolveID(characterinInfo) < 1)
            return;
        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SELECT_HISTORY_SLOT);
        evt.arguments.Add("transform", transform);
        evt.arguments.Add("id", CharacterDataManager.GetCharacterEvolveID(characterinInfo));
        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
    }

    void CloseInfoAndDungeonCamera()
    {
        // Resetting characterinInfo to 0 clears the selection that the slots and source list read.
        characterinInfo = 0;
        OnDungeonClose();
        characterInfo.gameObject.SetActive(false);
        infoCamera.gameObject.SetActive(false);
    }
    void OnDungeonClose()
    {
        dungeonCamera.gameObject.SetActive(false);
    }

    public static void OpenPathClear()
    {
        eOpenType = eHistoryOpenPath.eOPENPATH_NEW;
    }

    public static void SetOpenPathCharacter(int character)
    {
        // OpenStartTheme uses this character to pick its theme, and HistoryMonsterSlot.SetData
        // uses it to auto-click the matching cell.
        eOpenType = eHistoryOpenPath.eOPENPATH_CHARACTER_OPEN;
		characterinInfo = character;
    }

    #endregion
}
