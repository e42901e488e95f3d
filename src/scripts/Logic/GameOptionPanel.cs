/*
 * Binds each option's checkbox group to a static setting on ConfigUI. Start checks the box whose
 * array index equals the stored value. Each OnSelect handler gets a 1-based index from its group
 * and writes idx - 1, so the first box stands for value 0. The ConfigUI setters then store the
 * value and reapply the options.
 */
using UnityEngine;

public class GameOptionPanel : MonoBehaviour
{

    #region variables
    public UICheckbox[] bgmBoxes;
    public UICheckbox[] sfxBoxes;
    public UICheckbox[] frameBoxes;
    public UICheckbox[] qualityBoxes;
    public UICheckbox[] vibrationBoxes;
    public UICheckbox[] autoScreenOffBoxes;
    public UICheckbox[] autoCounterAttackBoxes;
    public UISprite disableQualityBox;

    private bool isStarted_;
    #endregion

    // Use this for initialization
    void Start()
    {
        // ConfigUI's getters clamp frame to 0..2 and the other settings to 0..1. This array
        // therefore needs at least three boxes, and each of the others at least two.
        frameBoxes[ConfigUI.frame].isChecked = true;

        qualityBoxes[ConfigUI.quality].isChecked = true;

        vibrationBoxes[ConfigUI.vibration].isChecked = true;

        autoScreenOffBoxes[ConfigUI.autoScreenOff].isChecked = true;

        autoCounterAttackBoxes[ConfigUI.autoCounterAttack].isChecked = true;

        bgmBoxes[ConfigUI.bgm].isChecked = true;

        sfxBoxes[ConfigUI.sfx].isChecked = true;

    }

    void OnEnable()
    {
        foreach (UICheckbox cb in qualityBoxes)
        {
            // Quality can't be changed while in a game. The overlay sprite is shown whenever the
            // boxes are disabled.
            cb.enabled = !CommonUtil.IsInGame();
            if (disableQualityBox != null)
            {
                disableQualityBox.gameObject.SetActive(!cb.enabled);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnSelectFrame(int idx)
    {
        // For example, the third frame box gives idx 3, which stores frame 2.
        ConfigUI.frame = idx - 1;
    }

    void OnSelectQuality(int idx)
    {
        ConfigUI.quality = idx - 1;
    }

    void OnSelectVibration(int idx)
    {
        ConfigUI.vibration = idx - 1;
    }

    void OnSelectMessageBlock(int idx)
    {
        // The first call after the panel exists only sets the flag and returns, so that selection
        // is never applied. Later calls go through.
        if (!isStarted_)
        {
            isStarted_ = true;
            return;
        }

        // Once messages are blocked, choosing the first box (idx 1, receive) only shows an error
        // popup and does not unblock. When not blocked, the value goes to kakaoMsg, which contacts
        // the server only if the blocked state actually changes.
        if (FriendManager.myData.message_blocked)
        {
            if (idx == 1)
            {
                PopupUI.instance.ShowOk(Localization.Localize("ERROR28"), null, "");
            }
        }
        else
        {
            ConfigUI.kakaoMsg = idx - 1;
        }
    }

    void OnSelectAutoScreenOff(int idx)
    {
        ConfigUI.autoScreenOff = idx - 1;
    }


    void OnSelectShowPicture(int idx)
    {
        ConfigUI.showPicture = idx - 1;
    }

    void OnSelectAutoCounterAttack(int idx)
    {
        ConfigUI.autoCounterAttack = idx - 1;
    }

    void OnSelectBGM(int idx)
    {
        ConfigUI.bgm = idx - 1;
    }

    void OnSelectSFX(int idx)
    {
        ConfigUI.sfx = idx - 1;
    }
}
