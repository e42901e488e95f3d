/*
 * Android purchase plugin: each abstract operation becomes a static call on one Java plugin class
 * with its arguments passed unchanged, and the store type is fixed to googleplay. None of these
 * calls return a result to C#.
 */
using UnityEngine;

public class PluginsFenretoIAPforAndroid : PluginFenretoIAP
{
	private AndroidJavaClass android_jo;

	public PluginsFenretoIAPforAndroid()
	{
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoSIAP");
	}

	public override void Init(string strPlayerID, bool isDebugLog)
	{
		Debug.Log("PluginsFenretoIAPforAndroid Init");
		android_jo.CallStatic("init", new object[] { strPlayerID, isDebugLog });
	}

	/// <summary>
	/// 소모되지 않을 아이템 정보 조회
	/// </summary>
	protected override void GetRemainTransactions_Internal()
	{
		Debug.Log("PluginsFenretoIAPforAndroid GetRemainTransactions");
		android_jo.CallStatic("GetRemainTransactions");
	}

	/// <summary>
	/// 구매 요청
	/// </summary>
	protected override void Purchase(string tid, string itemCode, string registData)
	{
		Debug.Log("[IAP] Purchase " + tid + "/" + itemCode + "/" + registData);
		// Receives the tid, productId and regist_data that the base Purchase(string) parsed from
		// JSON.
		android_jo.CallStatic("Purchase", new string[] { tid, itemCode, registData });
	}

	public override void Consume(string value)
	{
		android_jo.CallStatic("Consume", new string[] { value });
	}

	public override string GetStoreType()
	{
		return "googleplay";
	}
}
