/*
 * Team-editing form of the party panel. Clicking a filled slot broadcasts UI_CLICK_CHARACTER
 * instead of moving a cursor. ClickSelectCharacter stores the chosen csn in csn_ and shows the
 * select buttons that apply. The ClickChangeCharacter handlers then send a new three-slot lineup,
 * and ClickUnselectCharacter sends one with that character's slot set to 0. Both requests end in
 * onSuccessChangeCharacter, which copies the server's lineup back and announces the change.
 */
using UnityEngine;

public class MyTeamPanel : MyPartyPanel
{
    public UIButton[] selectButtons;

    public int curTab;

    private int csn_;

    protected override void OnEnable()
    {
        // This replaces the base behaviour, so re-enabling hides the buttons and selects no slot.
        HideSelectButtons();
    }

    private void OnDisable()
    {
        if (SingletonMono<EventManager>.IsCreated())
        {
            SingletonMono<EventManager>.Instance.removeEventListener(CustomEventObj.UI_SLOT_START_DRAG_CHARACTER, gameObject);
            SingletonMono<EventManager>.Instance.removeEventListener(CustomEventObj.UI_SLOT_STOP_DRAG_CHARACTER, gameObject);
        }
    }

    public override void SelectCharacterSlot(int slotIndex)
    {
        // An empty slot ignores clicks.
        if (characterSlots[slotIndex - 1].data == null)
        {
            return;
        }

        CustomEventObj sendEvent = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
        sendEvent.arguments.Add("data", characterSlots[slotIndex - 1].data);
		sendEvent.arguments.Add("scene", LobbySceneBase.GetCurrentScene());

		SingletonMono<EventManager>.Instance.dispatchEvent(sendEvent);
    }

    private void HideSelectButtons()
    {
        for (int i = 0; i < selectButtons.Length; i++)
        {
            selectButtons[i].gameObject.SetActive(false);
        }
    }

    private bool IsTagSlot(GameObject go)
    {
        return (null != go.transform.parent.GetComponent<TagCharacterSlot>());
    }

    private void ClickSelectCharacter(int csn)
    {
        // Button i targets characterSlots[i], which is slot i + 1.
        if (selectButtons.Length == 0)
        {
            return;
        }

        csn_ = csn;

        CharacterData data = FriendManager.GetMyCharacterData(csn_);
        bool exist = IsSameCharacterExist(data);

        for (int i = 0; i < selectButtons.Length; i++)
        {
            // If the same character type is already in the team, only that member's slot is
            // offered. Otherwise an empty slot is offered unless the chosen character leads slot
            // 1, and a filled slot is offered unless it already holds csn_.
            if (exist)
            {
                selectButtons[i].gameObject.SetActive(characterSlots[i].data != null && characterSlots[i].data.character == data.character);
            }
            else
            {
                if (characterSlots[i].data == null)
                {
                    selectButtons[i].gameObject.SetActive(GetSlotIndex() != 1);
                }
                else
                {
                    selectButtons[i].gameObject.SetActive(characterSlots[i].data.csn != csn_);
                }
            }

            // Every button's Background is reset whether it is shown or not. DontRequireReceiver
            // avoids an error when nothing handles Reset.
            selectButtons[i].transform.FindChild("Background").SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool IsSameCharacterExist(CharacterData data)
    {
		// A team member never counts as its own duplicate, so it can still move between slots.
		if (IsUsingCharacter())
		{
			return false;
		}

        // The test compares character type, not csn, and a csn of 0 is treated as an empty slot.
        if (FriendManager.myData.csn > 0)
        {
            if (data.character == FriendManager.GetMyCharacterData(FriendManager.myData.csn).character)
            {
                return true;
            }
        }
        if (FriendManager.myData.slot2csn > 0)
        {
            if (data.character == FriendManager.GetMyCharacterData(FriendManager.myData.slot2csn).character)
            {
                return true;
            }
        }
        if (FriendManager.myData.slot3csn > 0)
        {
            if (data.character == FriendManager.GetMyCharacterData(FriendManager.myData.slot3csn).character)
            {
                return true;
            }
        }
        return false;
    }

    private void ClickUnselectCharacter(int csn)
    {
        csn_ = csn;

        // Only the slot holding csn_ is zeroed. With lineup 10, 11, 12 and csn_ = 11, the request
        // is csn=10&slot2csn=0&slot3csn=12.
        int slotIndex = GetSlotIndex();

        string url = "selectchar?csn=";
        if (slotIndex == 1)
        {
            url += "0";
        }
        else
        {
            url += FriendManager.myData.csn;
        }
        url += "&slot2csn=";
        if (slotIndex == 2)
        {
            url += "0";
        }
        else
        {
            url += FriendManager.myData.slot2csn;
        }
        url += "&slot3csn=";
        if (slotIndex == 3)
        {
            url += "0";
        }
        else
        {
            url += FriendManager.myData.slot3csn;
        }

        WWWUtil.instance.Get(url, gameObject, "onSuccessChangeCharacter", "LoadTitle", true, false);
    }

    public void ClickChangeCharacter1()
    {
        SendChangeCharacter(1);
    }

    public void ClickChangeCharacter2()
    {
        SendChangeCharacter(2);
    }

    public void ClickChangeCharacter3()
    {
        SendChangeCharacter(3);
    }

    private int GetSlotIndex()
    {
        if (csn_ == FriendManager.myData.csn)
        {
            return 1;
        }
        if (csn_ == FriendManager.myData.slot2csn)
        {
            return 2;
        }
        if (csn_ == FriendManager.myData.slot3csn)
        {
            return 3;
        }
        // -1 means csn_ is not in the team.
        return -1;
    }

    private bool IsUsingCharacter()
    {
        if (csn_ == FriendManager.myData.csn || csn_ == FriendManager.myData.slot2csn || csn_ == FriendManager.myData.slot3csn)
        {
            return true;
        }
        return false;
    }

    private void SendChangeCharacter(int targetSlot)
    {
        HideSelectButtons();

        // A team member swaps places with the target slot, while an outside character overwrites
        // it. With lineup 10, 11, 12 and target 1, csn_ = 12 gives 12, 11, 10 and csn_ = 20 gives
        // 20, 11, 10... no: 20, 11, 12.
        int[] csn = { FriendManager.myData.csn, FriendManager.myData.slot2csn, FriendManager.myData.slot3csn };

        if (IsUsingCharacter())
        {
            int slotIndex = GetSlotIndex();
            CommonUtil.Swap<int>(ref csn[slotIndex - 1], ref csn[targetSlot - 1]);
        }
        else
        {
            csn[targetSlot - 1] = csn_;
        }

        string url = "selectchar?csn=" + csn[0];
        url += "&slot2csn=" + csn[1];
        url += "&slot3csn=" + csn[2];
        WWWUtil.instance.Get(url, gameObject, "onSuccessChangeCharacter", "LoadTitle", true, false);
    }

    private void onSuccessChangeCharacter(string param)
    {
        AudioManager.PlaySFX("monster_change");

		// The local lineup changes only from the reply, not from the request.
		LitJson.JsonReader reader = new LitJson.JsonReader(param);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "csn"))
            {
                FriendManager.myData.csn = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "slot2csn"))
            {
                FriendManager.myData.slot2csn = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "slot3csn"))
            {
                FriendManager.myData.slot3csn = JsonUtil.GetValueInt(reader);
            }
        }

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_PARTY_CHANGED));
        // During the generic tutorial the CHARACTER step is shown and ended first. CHARACTER_ORDER
        // comes on a later change, once CHARACTER is cleared.
        if (!FriendManager.IsGenericTutorialCleared())
        {
            if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.CHARACTER))
            {
                TutorialUI.Show((int)TUTORIAL_STEP.CHARACTER, LobbySceneBase.instance.manageMain);
                FriendManager.SendTutorialEnd(TUTORIAL_STEP.CHARACTER);
				NMLog.TutorialFlow (12);
            }
            else if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.CHARACTER_ORDER))
            {
                TutorialUI.Show((int)TUTORIAL_STEP.CHARACTER_ORDER, LobbySceneBase.instance.manageMain);
                FriendManager.SendTutorialEnd(TUTORIAL_STEP.CHARACTER_ORDER);
            }
        }
    }
}
