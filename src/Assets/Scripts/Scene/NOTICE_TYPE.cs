// 공지(NoticePanel.NoticeData.msg_type) 종류
public enum NOTICE_TYPE
{
	POPUP = 1,		// 글 공지 (msg_dtl 이 본문)
	WEBVIEW = 2,	// 이미지 공지 (msg_dtl 이 이미지 주소)
}
