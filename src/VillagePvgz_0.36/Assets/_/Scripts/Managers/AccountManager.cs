/*
 * Keeps one ID string in memory and in PlayerPrefs: Awake reads it back under GCID_REF_KEY, with
 * null when absent, and each GcID assignment logs it and writes it through at once.
 */
using UnityEngine;

public class AccountManager : SingletonMono<AccountManager>
{
	public const string iOS_GC_CANCEL_STATE = "gc_cancel_state";
	public const string GCID_REF_KEY = "gcid_ref_key";
	public const string LINKDEVICE_COUNT_REF_KEY = "linkdevice_count_ref_key";

	private string mGcID;
	public string GcID
	{
		get { return mGcID; }
		set 
		{ 
			Debug.Log("set GcID = " + value + "==" + mGcID);
			mGcID = value;
			PlayerPrefs.SetString(GCID_REF_KEY, mGcID);
		}
	}

	void Awake()
	{
		mGcID = PlayerPrefs.GetString(GCID_REF_KEY, null);
	}
}
