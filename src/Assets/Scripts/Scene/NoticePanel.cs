/*
 * Shows a queue of notices parsed from a server JSON reply one at a time, then hands control back
 * to TitleMain for login. Show fills noticeList_ and sorts it; OnCloseNotice pops the head and
 * shows it either as text or as a downloaded image, and is called again each time a notice is
 * closed. Web-view notices can be suppressed for the rest of the day through a PlayerPrefs date
 * stored by OnCloseWebView. redirect_url_ holds the link of the notice currently shown, for
 * OnClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class NoticePanel : MonoBehaviour {

	public GameObject imageNotice;
	public GameObject textNotice;

	public UILabel noticeLabel;

	public UICheckbox dontShowCheckbox;

	private string redirect_url_;

	public class NoticeData {
		public int msg_type;
		public string msg_dtl;
		public string redirect_url;
	}

	private List<NoticeData> noticeList_ = new List<NoticeData>();

	void Start () {
	
	}
	
	void OnDisable() {
	}

	/// <summary>
	/// Returns false only when the saved date is today: a value saved this morning blocks until
	/// midnight, and a missing key allows the notice.
	/// </summary>
	private bool IsWebViewOpenable() {
		if(!PlayerPrefs.HasKey("NoticeDate")) {
			return true;
		}

		long saved = long.Parse(PlayerPrefs.GetString("NoticeDate"));
		DateTime savedDate = new DateTime(saved);
		if(DateTime.Today.Year == savedDate.Year &&
		   DateTime.Today.Month == savedDate.Month &&
		   DateTime.Today.Day == savedDate.Day) {
			return false;
		}

		return true;
	}

	void OnCloseWebView() {
		if(dontShowCheckbox.isChecked) {
			// Stores today's midnight as ticks, which IsWebViewOpenable compares by year, month
			// and day.
			PlayerPrefs.SetString("NoticeDate", DateTime.Today.Ticks.ToString());
		}

		OnCloseNotice();
	}

	void OnCloseNotice() {
		if(noticeList_.Count == 0) {
			ReadyToLogin();
			return;
		}

		gameObject.SetActive(true);
		int type = noticeList_[0].msg_type;
		string info = noticeList_[0].msg_dtl;
		redirect_url_ = noticeList_[0].redirect_url;
		noticeList_.RemoveAt(0);
		
		// An already-dismissed web-view notice is skipped by recursing to the next one, so several
		// such notices in a row are all skipped before the next shown notice or login.
		if(type == (int)NOTICE_TYPE.WEBVIEW && !IsWebViewOpenable()) {
			OnCloseNotice();
		} else {
			if(type == (int)NOTICE_TYPE.POPUP) {
				noticeLabel.text = info;
			} else if(type == (int)NOTICE_TYPE.WEBVIEW) {
				// Started by name, so renaming LoadImage breaks this call without a compile error.
				StartCoroutine("LoadImage", info);
			}
			
			textNotice.SetActive(type == (int)NOTICE_TYPE.POPUP);
			imageNotice.SetActive(type == (int)NOTICE_TYPE.WEBVIEW);
		}
	}

	IEnumerator LoadImage(string url) {
		WWW www = new WWW(url);
		yield return www;
		if(www.isDone && string.IsNullOrEmpty(www.error)) {
			UITexture t = imageNotice.GetComponentInChildren<UITexture>();
			if(t != null) {
				// Checks the GIF signature bytes to choose GifDecoder over the built-in texture
				// decoding.
				bool isGifImage = www.bytes[0]=='G' && www.bytes[1]=='I' && www.bytes[2]=='F';
				Texture2D tex = null;
				if(isGifImage) {
					tex = GifDecoder.Decode(www.bytes);
				} else {
					tex = www.texture;
				}
				t.mainTexture = tex;
				
				// Sets the Y scale from the aspect ratio with integer math: an 800x400 image gives
				// 1520*400/800 = 760.
				t.gameObject.SetLocalScaleY(1520*tex.height/tex.width);
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Opens the link of the notice currently shown, taken from the last item OnCloseNotice popped.
	/// </summary>
	void OnClick() {
		if(!string.IsNullOrEmpty(redirect_url_)) {
			Plugins.common.OpenWeb(redirect_url_);
		}
	}

	void ReadyToLogin() {
		gameObject.SetActive(false);
		TitleMain titlemain = FindObjectOfType(typeof(TitleMain)) as TitleMain;
		titlemain.SendMessage("ReadyToLogin");
	}

	public void Show(string text) {
		NoticeData notice_data = null;

		JsonReader reader = new JsonReader(text);
		while(reader.Read()) {
			// Only objects inside notice_list become notices; their click_url is stored as
			// redirect_url.
			if(JsonUtil.IsPropertyName(reader, "notice_list")) {
				while(reader.Read()) {
					if(JsonUtil.IsArrayEndToken(reader)) {
						break;
					}

					if(JsonUtil.IsObjectStartToken(reader)) {
						notice_data = new NoticeData();
					} else if(JsonUtil.IsObjectEndToken(reader)) {
						noticeList_.Add(notice_data);
					} else if(JsonUtil.IsPropertyToken(reader)) {
						if(JsonUtil.IsPropertyName(reader, "msg_type")) {
							notice_data.msg_type = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "msg_dtl")) {
							notice_data.msg_dtl = JsonUtil.GetValue(reader);
						} else if(JsonUtil.IsPropertyName(reader, "click_url")) {
							notice_data.redirect_url = JsonUtil.GetValue(reader);
						}
					}
				}
			}
		}

		noticeList_.Sort(SortFunction);

		OnCloseNotice();
	}

	/// <summary>
	/// Reverse comparison, so List.Sort orders msg_type from high to low and the largest type is
	/// shown first.
	/// </summary>
	static int SortFunction(NoticeData a, NoticeData b) {
		if(a.msg_type < b.msg_type) {
			return 1;
		} else if(a.msg_type > b.msg_type) {
			return -1;
		} else {
			return 0;
		}
	}
	
	
}
