/*
 * Builds the friend picker grid: real and accepted friends sorted so those without a pickup
 * cooldown come first, with a "random friend" slot and an "add friend" slot placed between the
 * available and the cooling-down friends. When Facebook is connected, the list is first refreshed
 * from a getfacebookfriendlist request. The current selection is kept in SharedData.friendUserId,
 * and LateUpdate moves an arrow sprite to the selected slot. A random friend can be picked from
 * FriendManager's cached list or fetched from the server, and it then replaces the random slot and
 * becomes the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FriendList : MonoBehaviour
{
    public GameObject prefab;
    public UILabel nameLabel;
    public UISprite arrowSprite;

    /// <summary>
    /// Lets OnEnable skip the refresh on the first enable, since Start performs the initial refresh
    /// itself.
    /// </summary>
    bool isStarted_;
    UICustomGrid grid_;

    /// <summary>
    /// Once a random friend has been shown, later list rebuilds put that friend back in the random
    /// slot instead of an empty placeholder.
    /// </summary>
    bool beforeRandomFriend = false;

    /// <summary>
    /// Grid index of the selected friend, or -1 when none; LateUpdate places the arrow only while
    /// it is 0 or more.
    /// </summary>
    int selectedIndex_ = -1;
    
    void Awake()
    {
        grid_ = GetComponent<UICustomGrid>();
    }

    // Use this for initialization
    void Start()
    {
        isStarted_ = true;
        SendGetFBFriendList();

        // Shows the selected friend's nick when a selection index already exists.
        if (grid_.GetItemCount() != 0 && selectedIndex_ >= 0)
        {
            UserData userData = (UserData)grid_.GetItemObject(selectedIndex_);

            if (userData != null)
            {
                nameLabel.text = userData.nick;
            }
        }
    }

    void OnEnable()
    {
        if (!isStarted_)
        {
            return;
        }

        // The list is not requested again when returning from the Friend scene.
        if (!LobbySceneBase.IsPrevScene(LobbyScene.Friend))
        {
            SendGetFBFriendList();
        }
    }

    void OnDisable()
    {
    }

    void LateUpdate()
    {
        if (selectedIndex_ >= 0)
        {
            // The arrow sits at a fixed offset from the slot, for example 85 to the right and 160
            // below it. Its x is then clamped to the panel's visible clip width, adjusted by the
            // panel's current x offset.
            Vector3 local = grid_.GetSlotLocalPosition(selectedIndex_, 0f);
            local.x += 85f;
            local.y -= 160f;
            local.z -= 30f;

            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            float localOffset = panel.cachedTransform.localPosition.x;
            local.x = Mathf.Clamp(local.x, -localOffset, panel.clipRange.z - localOffset);
            local = transform.TransformPoint(local);

            arrowSprite.transform.position = local;
        }
    }

    void SendGetFBFriendList()
    {
        if (Plugins.FenretoS.isFacebookConnected)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(10000);
            // The request carries the player's Facebook id and, as ffbids, a comma-separated list
            // of each real friend's fbid.
            builder.Append("getfacebookfriendlist?my_fbid=").Append(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));

            IList<FriendData> friendDataList = FriendManager.GetRealFriendList();
            // With no real friends, no request is sent and the grid is built from the current
            // friend data.
            if (friendDataList != null && friendDataList.Count > 0)
            {
                builder.Append("&ffbids=");

                for (int i = 0, size = friendDataList.Count; i < size; i++)
                {
                    if (i != 0)
                    {
                        builder.Append(",");
                    }

                    builder.Append(friendDataList[i].fbid);
                }
                // The failure callback is UpdateList, so the grid is still built when the request
                // fails.
                WWWUtil.instance.Get(builder.ToString(), gameObject, "OnFBFriendList", "UpdateList");
            }
            else
            {
                UpdateList();
            }
        }
        else
        {
            UpdateList();
        }
    }

    void OnFBFriendList(string text)
    {
        // Stores the response in FriendManager before rebuilding the grid from it.
        FriendManager.FriendList(text);
        UpdateList();
    }

    void UpdateList()
    {
        List<object> frinedList = new List<object>();

        IList<UserData> list = FriendManager.GetFriendList();

        for (int i = 0, size = list.Count; i < size; i++)
        {
            // Entries without a userid are skipped, and so are entries that are neither real
            // friends nor in the ISFRIEND buddy state.
            if (string.IsNullOrEmpty(list[i].userid))
            {
                continue;
            }

            if (!list[i].isRealFriend && list[i].buddystate != FRIEND_STATE.ISFRIEND)
            {
                continue;
            }
            // Overwrites the entry's character with the value returned by CheckDummyCharacter
            // before display.
            list[i].character = CharacterDataManager.CheckDummyCharacter(list[i].character);
            frinedList.Add(list[i]);
        }

        frinedList.Sort(SortByLevel);

        // Index of the first friend whose pickup timer is still running, or the list size if there
        // is none. With five friends where the first three are available, index is 3: the random
        // slot goes to 3, the add slot to 4, and the two cooling-down friends move to 5 and 6.
        int index = frinedList.Count;
        for (int i = 0; i < frinedList.Count; i++)
        {
            UserData userData = (UserData)frinedList[i];

            if (userData.pickup_timer.remainTime > 0)
            {
                index = i;
                break;
            }
        }

        UserData item = new UserData();
        item.slotType = eFRIEND_TYPE.eFRIENDTYPE_RANDOM;
        if(beforeRandomFriend)
            item = FriendManager.RandomFriendData;
        frinedList.Insert(index, item);

        UserData item2 = new UserData();
        item2.slotType = eFRIEND_TYPE.eFRIENDTYPE_ADD;
        frinedList.Insert(index + 1, item2);

        grid_.SetDataList(prefab, frinedList);
        grid_.repositionNow = true;

        arrowSprite.gameObject.SetActive(false);

        // With no stored selection and auto-select on, the first entry with no pickup cooldown is
        // selected, skipping any entry whose character is 9503. Otherwise the stored selection is
        // looked up again in the new grid.
        if (string.IsNullOrEmpty(SharedData.friendUserId))
        {
            if (SharedData.friendAutoSelect && frinedList.Count > 0)
            {
                for (int i = 0; i < frinedList.Count; i++)
                {
                    UserData data = frinedList[i] as UserData;
                    if ((data.character == 9503)) continue;

                    if (data.pickup_timer.remainTime <= 0)
                    {
                        SelectFriend(data);
                        break;
                    }
                }
            }
        }
        else
        {
            UpdateSelectedIndex();
        }

        // Resets the parent panel's clip-range y to 0.
        Vector4 range = transform.parent.GetComponent<UIPanel>().clipRange;
        range.y = 0;
        transform.parent.GetComponent<UIPanel>().clipRange = range;
    }

    /// <summary>
    /// Sort order: friends with no pickup cooldown first, then higher level, then higher character
    /// grade, then dummy friends before others, then nick in ascending string order. For two
    /// available friends at levels 30 and 25, the level-30 friend comes first.
    /// </summary>
    public static int SortByLevel(object a, object b)
    {
        UserData userDataA = (UserData)a;
        UserData userDataB = (UserData)b;

        if (userDataA.pickup_timer.remainTime <= 0 && userDataB.pickup_timer.remainTime > 0)
        {
            return -1;
        }
        else if (userDataA.pickup_timer.remainTime > 0 && userDataB.pickup_timer.remainTime <= 0)
        {
            return 1;
        }

        int gradeA = CharacterDataManager.GetCharacterGrade(userDataA.character);
        int gradeB = CharacterDataManager.GetCharacterGrade(userDataB.character);

        if (userDataA.level > userDataB.level)
        {
            return -1;
        }
        else if (userDataA.level < userDataB.level)
        {
            return 1;
        }

        if (gradeA > gradeB)
        {
            return -1;
        }
        else if (gradeA < gradeB)
        {
            return 1;
        }

        if (userDataA.isDummyFriend && !userDataB.isDummyFriend)
        {
            return -1;
        }
        else if (!userDataA.isDummyFriend && userDataB.isDummyFriend)
        {
            return 1;
        }

        return string.Compare(userDataA.nick, userDataB.nick);
    }

    /// <summary>
    /// A null userData clears the selection. Real friends with a set nickName are shown as
    /// "nickName(nick)". The label changes only for normal slots, while the shared id, auto-select
    /// flag and selection index are updated in every case. onSelectFriend is broadcast to this
    /// object and its children.
    /// </summary>
    void SelectFriend(UserData userData)
    {
        string userId = userData != null ? userData.userid : string.Empty;

        string nickName = string.Empty;
        if (userData != null)
        {
            if(userData.isRealFriend && !string.IsNullOrEmpty(userData.data.nickName))
            {
                nickName = userData.data.nickName + "(" + userData.nick + ")";
            }
            else
            {
                nickName = userData.nick;
            }

            if (userData.slotType == eFRIEND_TYPE.eFRIENDTYPE_NORMAL)
            {
                nameLabel.text = nickName;
            }
        }

        SharedData.friendUserId = userId;
        // Auto-select stays on only while a friend is selected.
        SharedData.friendAutoSelect = !string.IsNullOrEmpty(userId);
        BroadcastMessage("onSelectFriend", SendMessageOptions.DontRequireReceiver);

        UpdateSelectedIndex();
    }

    void UnselectFriend()
    {
        SelectFriend(null);
    }

    /// <summary>
    /// If no grid item has the stored userid, selectedIndex_ keeps its previous value and the arrow
    /// is still shown.
    /// </summary>
    void UpdateSelectedIndex()
    {
        if (string.IsNullOrEmpty(SharedData.friendUserId))
        {
            selectedIndex_ = -1;
            arrowSprite.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < grid_.GetItemCount(); i++)
            {
                UserData userData = grid_.GetItemObject(i) as UserData;

                if (userData.userid == SharedData.friendUserId)
                {
                    selectedIndex_ = i;
                    break;
                }
            }

            arrowSprite.gameObject.SetActive(true);
        }
    }

    void OnClickAddFriend()
    {
        LobbySceneBase.SwitchSceneAsync(LobbyScene.Friend);
    }
    
    void OnClickRandomFriend()
    {
        // Tries the cached random-friend list first; only when it yields nothing is the list
        // fetched from the server.
        FriendManager.RandomFriendData = FriendManager.GetRandomFriend();

        if (FriendManager.RandomFriendData == null)
            WWWUtil.instance.Get("randomfriendlist", gameObject, "OnRandomFriendListSuccess", "OnRandomFriendListFail", true, false);
        else
            UpdateRandomFriendUI();
    }

    /// <summary>
    /// Reads the response token by token. Each object end adds a UserData built from the last nick,
    /// ctype, lv and openid values read, so a field missing from one object keeps the value from
    /// the object before it. Reading stops at the first array end.
    /// </summary>
    void OnRandomFriendListSuccess(string jsonString)
    {
        Debug.Log("OnRandomFriendListSuccess = " + jsonString);

        JsonReader reader = new JsonReader(jsonString);

        string nick = string.Empty;
        int character = 0;
        int level = 0;
        string userid = string.Empty;
        if (FriendManager.RandomFriendList == null)
            FriendManager.RandomFriendList = new List<UserData>();

        while (reader.Read())
        {
            if (JsonUtil.IsArrayEndToken(reader))
            {
                break;
            }

            if (JsonUtil.IsObjectStartToken(reader))
            {

            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                UserData data = new UserData();
                data.level = level;
                data.character = character;
                data.userid = userid;
                data.nick = nick;
                FriendManager.RandomFriendList.Add(data);
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "nick"))
                {
                    nick = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype"))
                {
                    character = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "lv"))
                {
                    level = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "openid"))
                {
                    userid = JsonUtil.GetValue(reader);
                }
            }
        }
        // If the fetched list still yields no random friend, the grid is left unchanged.
        FriendManager.RandomFriendData = FriendManager.GetRandomFriend();
        if (FriendManager.RandomFriendData != null)
            UpdateRandomFriendUI();
    }

    void UpdateRandomFriendUI()
    {
        GameObject item = null;
        UserData userData = null;
        // Finds the random slot, puts the random friend into it as its data, and pushes the data
        // to the slot object through SetData.
        for (int i = 0; i < grid_.GetItemCount(); i++)
        {
            object obj = grid_.GetItemObject(i);
            userData = (UserData)obj;

            if (userData.slotType == eFRIEND_TYPE.eFRIENDTYPE_RANDOM)
            {
                grid_.SetItemObject(i, FriendManager.RandomFriendData);
                
                item = grid_.GetItem(i);
                break;
            }
        }
        beforeRandomFriend = true;
        // item stays null if the grid has no random slot.
        item.SendMessage("SetData", FriendManager.RandomFriendData, SendMessageOptions.DontRequireReceiver);
        SelectFriend(FriendManager.RandomFriendData);
    }

    void OnRandomFriendListFail(string str)
    {
        Debug.Log("OnRandomFriendListFail = " + str);
    }

    /// <summary>
    /// True as soon as two friends pass the same filters as UpdateList and have no pickup cooldown
    /// running.
    /// </summary>
    public bool IsPickupFriendTutorial()
    {
        int count = 0;
        IList<UserData> list = FriendManager.GetFriendList();

        for (int i = 0, size = list.Count; i < size; i++)
        {
            if (string.IsNullOrEmpty(list[i].userid))
            {
                continue;
            }

            if (!list[i].isRealFriend && list[i].buddystate != FRIEND_STATE.ISFRIEND)
            {
                continue;
            }

            if (list[i].pickup_timer.remainTime > 0)
            {
                continue;
            }

            count++;

            if (count >= 2)
            {
                return true;
            }
        }

        return false;
    }
}
