/*
 * Editor purchase plugin with no native calls: each operation only logs its arguments, Purchase
 * also hides ProgressUI, and the store type matches the Android one.
 */
using UnityEngine;

public class PluginsFenretoIAPforEditor : PluginFenretoIAP
{
	public override void Init(string strPlayerID, bool isDebugLog)
	{
		Debug.Log("[IAP] INIT");
	}

	protected override void GetRemainTransactions_Internal()
	{
		Debug.Log("[IAP] GetRemainTransactions");
	}

	protected override void Purchase(string tid, string itemCode, string registData)
	{
        Debug.Log("[ProgressUI] hide Purchase");
        ProgressUI.instance.Hide();
		Debug.Log("[IAP] Purchase " + tid + "/" + itemCode + "/" + registData);
	}

	public override void Consume(string value)
	{
		Debug.Log("[IAP] VerifyPurchase = " + value);
	}
	public override string GetStoreType()
	{
		return "googleplay";
	}
}
