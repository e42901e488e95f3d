/*
 * One row of the random event dungeon list, showing the owner's name and character icon, the
 * dungeon group's name and icon, and a countdown. The player's own entry uses MyData, while other
 * entries look up the friend by openid. OnClickGo re-checks the timer and either refreshes the
 * list with a notice or opens that group's dungeon list in RandomEventDungeonMain.
 */
using UnityEngine;
using System.Collections;

public class RandomEventDungeonSlot : MonoBehaviour
{
    public UILabel label_dungeon_name;
    public UILabel label_friend_name;
    public UILabel label_remaintime;
    public UISprite sprite_dungeon;
    public UISprite sprite_friend;

    RandomEventDungeonData data_;
    UserData userData_;
    MyData myData_;

    void SetData(RandomEventDungeonData data)
    {
        data_ = data;

        if (data_ != null)
        {
            // When the openid matches the player, the entry uses MyData; otherwise the friend is
            // looked up by openid. If neither is found, the row is not filled.
            if (FriendManager.myData.userid == data.openid)
            {
                myData_ = FriendManager.myData;
            }
            else
            {
                userData_ = FriendManager.FindUserData(data.openid);
            }

            if (userData_ == null && myData_ == null)
            {
                return;
            }

            SetRandomEventDungeonSlot();
        }
    }

    void SetRandomEventDungeonSlot()
    {
        label_friend_name.text = GetNickName();
        // Both the name key and the sprite name use stage_group plus one, so group 0 maps to
        // suffix 1.
        label_dungeon_name.text = Localization.LocalizeStaticCDN("DAILYDUNGEONSTATIC" + (data_.stage_group + 1));
        CommonUtil.SetCharacterIcon(sprite_friend, GetCharacter());
        sprite_dungeon.spriteName = "ico_theme_dailydungeon_" + (data_.stage_group + 1);

        StartCoroutine("SetTimer");
    }

    /// <summary>
    /// Refreshes the countdown every half second and stops once the time runs out, leaving the zero
    /// time string on screen.
    /// </summary>
    IEnumerator SetTimer()
    {
        while (true)
        {
            int remain_time = TimerManager.instance.UpdateCustomRemainTimer(data_.time_data);
            if (remain_time <= 0)
            {
                label_remaintime.text = TimerManager.GetTimeString(0);
                yield break;
            }
            else
            {
                label_remaintime.text = TimerManager.GetTimeString(remain_time);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    string GetNickName()
    {
        // The player's own entry shows the localized RANDOMEVENTDUNGEON7 text instead of a nick.
        if (myData_ != null)
        {
            return Localization.Localize("RANDOMEVENTDUNGEON7");
        }
        else if (userData_ != null)
        {
            return userData_.nick;
        }

        //default
        return string.Empty;
    }

    int GetCharacter()
    {
        if (myData_ != null)
        {
            // For the player's own entry, the icon comes from the character behind the player's
            // csn.
            return FriendManager.GetCharacterIdx(myData_.csn);
        }
        else if (userData_ != null)
        {
            return userData_.character;
        }

        return 0;
    }

    void OnClickGo()
    {
        // An expired dungeon refreshes the list, so it drops out, and shows a notice instead of
        // opening.
        if (TimerManager.instance.UpdateCustomRemainTimer(data_.time_data) <= 0)
        {
            RandomEventDungeonMain.instance.RefreshList();

            PopupUI.instance.ShowOk(Localization.Localize("RANDOMEVENTDUNGEON8"));
            return;
        }

        // Stores the owner's openid and the selected entry for later steps, then opens the dungeon
        // list for this group.
        SharedData.randomeventOpenid = data_.openid;
        RandomEventDungeonMain.instance.selectRandomEventData = data_;
        RandomEventDungeonMain.instance.ShowDungeonList(data_.stage_group);
    }
}
