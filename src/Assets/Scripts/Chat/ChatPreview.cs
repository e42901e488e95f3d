/*
 * Shows the latest chat lines in a small strip, using a fixed ring of ChatListItem rows. A new
 * message goes into the slot at lastIndex_. UpdatePosition then stacks the newest three slots
 * upward and moves the ring forward. Update watches GetMaxWidth, which depends on lobby state and
 * skill count. When it changes, Update resizes the background and clip area, repositions the strip
 * and rebuilds every row.
 */
using UnityEngine;

public class ChatPreview : MonoBehaviour {
	public ChatListItem[]	chatListItems;
	public UISprite bgSprite;
	public UIPanel	panel;

	private	int		lastIndex_ = 0;
    private float   mWidth;
	
    void Start()
	{

	}
	
	public void SetMessage(string openid, string msg)
    {
        chatListItems[lastIndex_].SetMessage(openid, msg);
        gameObject.SetActive(true);
        UpdatePosition();
    }

    public void SetSystemMessage(string openid, string msg)
    {
        chatListItems[lastIndex_].SetSystemMessage(openid, msg);
        gameObject.SetActive(true);
        UpdatePosition();
    }

    void Update()
    {
        // mWidth starts at 0 and GetMaxWidth is never below 1, so the first Update always lays out
        // the strip.
        if(mWidth != GetMaxWidth())
        {
            mWidth = GetMaxWidth();
            CommonUtil.SetLocalScaleX( bgSprite.gameObject, mWidth );

            Vector2 pos = GetPosition();
			panel.clipRange = new Vector4( pos.x + mWidth * 0.5F, pos.y + 30f, mWidth - 10f, 120f );
            transform.localPosition = pos;
            chatListItems[0].transform.parent.localPosition = pos;

            for(int i = 0; i < chatListItems.Length; i++)
            {
                chatListItems[i].UpdateChatLabel();
            }
        }
    }

    public void Show(bool bShow)
    {
        UICamera cam = NGUITools.FindInParents < UICamera>(gameObject);
        cam.gameObject.SetActive(bShow);
        cam.EnableCollision(true);
    }

    void UpdatePosition()
    {
		// The newest slot sits at y 10, older ones at 48 and 86. With 5 slots and lastIndex_ at 1,
		// the slots are 1, 0 and then 4 after wrapping.
		for ( int i = 0; i < 3; i ++ )
		{
			int idx =  lastIndex_ - i;

			if ( idx < 0 )		idx = chatListItems.Length + idx;
			
			CommonUtil.SetLocalPositionY( chatListItems[idx].gameObject, 10f + i * 38f );
		}

        if(++lastIndex_ >= chatListItems.Length)
        {
            lastIndex_ = 0;
        }
    }

    public static float GetMaxWidth()
    {
        if(CommonUtil.IsInLobby())
        {
        	return 580f;
        }
        else
        {
			// With 3 skills, 1600 - (292 + 570) = 738, which is clamped to 540. With 6 skills the
			// result is 168.
			float fWidth = 292f + LevelUIManager.instance.GetSkillCount() * 190f;

			fWidth		= 1600f - fWidth;

			return Mathf.Clamp( fWidth, 1f, 540f );
        }
    }

	private static Vector2 GetPosition()
	{
		if ( CommonUtil.IsInLobby() )		return new Vector2( 260, 50 );

		if ( SharedData.GetGameMode() != GameMode.Boss )
		{
			return new Vector2( 240f, 80f );
		}
		else
		{
			return new Vector2( 40f, 80f );
		}
	}
}
