/*
 * Result screen for a repeated gacha pull. The highest-grade id from the given array goes into the
 * bonus slot, and the rest fill the child slots in order. A white panel is then faded out and a
 * sound plays. Closing the screen opens MissionSuccessPopupUI.
 */
using UnityEngine;

public class RepeatGachaResultUI : AbstractPopupUI<RepeatGachaResultUI>
{
    public GameObject     whitePanel;
    public GameObject     characterSlotList;
    public CharacterSlotBase bonusCharacterSlot;

    public RepeatGachaResultUI()
    {

    }
    
    public static void Show(int[] characterList, GameObject eventListener = null, string methodName = "")
    {
        AbstractPopupUI<RepeatGachaResultUI>.instance.OnShow(characterList, eventListener, methodName);
    }

    void OnShow(int[] characterList, GameObject eventListener = null, string methodName = "")
    {
        base.OnShow(eventListener, methodName);

        CharacterSlotBase[] slotList = characterSlotList.GetComponentsInChildren<CharacterSlotBase>();
        // The array must hold one id per child slot plus one for the bonus slot, so 10 slots need
        // 11 ids. Any other count logs an error and turns the popup off.
        if (characterList.Length - 1 != slotList.Length)
        {
            Debug.LogError("Gacha10 : Invalid character count - " + characterList.Length);
            this.gameObject.SetActive(false);
            return;
        }
        
        UpdateCharacterSlots(characterList, slotList);

        whitePanel.SetActive(true);
        CommonUtil.ClearTweens(whitePanel);
        CommonUtil.AddTweenAlpha(whitePanel, 1f, 0f, 1.5f, 0f);
        
        AudioManager.PlaySFX("item_lottery", 0.1f);
    }

    void UpdateCharacterSlots(int[] characterList, CharacterSlotBase[] characterSlotObjList)
    {
        //보너스 슬롯에 가장 높은 등급의 캐릭터를 세팅한다.

        int bonusSlotIndex = 0;
        int maxGrade = 0;
        int tempGrade = 0;
        // The strict > keeps the first of several equally graded ids. If no grade is above 0, the
        // bonus index stays 0.
        for(int i = 0 ;i < characterList.Length; ++i)
        {   
            tempGrade = CharacterDataManager.GetCharacterGrade(characterList[i]);
            if(tempGrade > maxGrade)
            {
                maxGrade = tempGrade;
                bonusSlotIndex = i;
            }
        }   
        bonusCharacterSlot.SetCharacter(characterList[bonusSlotIndex]);

        int index = 0;
        // Runs until every slot is filled and skips the bonus index. With 11 ids, 10 slots and
        // bonus index 3, the slots get ids 0, 1, 2, 4, ..., 10.
        for (int i = 0; index < characterSlotObjList.Length; ++i)
        {
            if (i == bonusSlotIndex) 
                continue;
            characterSlotObjList[index].SetCharacter(characterList[i]);
            ++index;
        }
    }

    void onShare(ShareHandler shareCallback)
    {
        shareCallback.onShareCallback(Localization.Localize("SOCIAL1"), string.Empty);
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Shown after the base close has run.
        MissionSuccessPopupUI.instance.Show();
    }
}
