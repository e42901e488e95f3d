/*
 * Holds the shared part of in-app purchasing. Subclasses supply the native calls (init, purchase,
 * consume, pending-transaction query, store type), while this base parses JSON text into purchase
 * arguments and product records. A purchase begins with StartBilling, which records the item code,
 * index and callback GameObject, then sends a billingstart request whose result is delivered by
 * method name to that GameObject. Purchase(string) later reads tid, productId and regist_data from
 * JSON and hands them to the platform overload. OnGetProducts fills a static product dictionary
 * shared by every instance, which GetSkuList and GetProductDetails read, and ResetBilling clears
 * the per-purchase state.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 인앱 결제 심스 데이터
/// </summary>
public class IAPSkuDetails
{
    /// <summary>
    /// Filled from the productId property by OnGetProducts and used as this record's key in the
    /// static product dictionary.
    /// </summary>
    public string itemCode;
    public string displayName;
    public string displayAmount;
    public string currencyCode;
    public string currencySymbol;
    /// <summary>
    /// Kept as the raw JSON string, with no numeric parsing.
    /// </summary>
    public string amount;
}

/// <summary>
/// Abstract base for the platform purchase plugins; the Android and editor classes override its
/// abstract members.
/// </summary>
public abstract class PluginFenretoIAP
{
    /// <summary>
    /// 유니티가 받아볼 SIAP 심스 정보 리스트
    /// </summary>
    private static Dictionary<string, IAPSkuDetails> skuList_ = new Dictionary<string, IAPSkuDetails>();

    /// <summary>
    /// 결제중인 상품 코드
    /// </summary>
    public string itemCode
    {
        get;
        // Set by StartBilling, overwritten by Purchase(string) when its JSON has productId, and
        // cleared to empty by ResetBilling.
        protected set;
    }
    /// <summary>
    /// 결제중인 젬 아이템의 index
    /// </summary>
    public int itemIndexId
    {
        get;
        // Set only by StartBilling and reset to 0 by ResetBilling, so GemPackageTracking must run
        // before ResetBilling to see the real index.
        protected set;
    }
    /// <summary>
    /// Realtime of the last forwarded pending-transaction query; starting at 0 means the first
    /// throttled call passes once 30 seconds have gone by since startup.
    /// </summary>
    private float timeStamp_ = 0f;
    /// <summary>
    /// 인앱 요청한 객체의 GameObject
    /// </summary>
    protected GameObject refCallbackScene;
    public GameObject CallbackScene { get { return refCallbackScene; } }

    public abstract void Init(string strPlayerID, bool isDebugLog);

    public void GemPackageTracking()
    {
        // The event name joins the gem-package constant with the index stored by StartBilling.
        Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_GEM_PACKAGE + itemIndexId);
    }

    /// <summary>
    /// 소모되지 않을 아이템 정보 조회
    /// </summary>
    public void GetRemainTransactions(bool ignoreTimeStamp = true)
    {
        float time = Time.realtimeSinceStartup;
        // With ignoreTimeStamp false, a call at 20 s after one at 5 s (15 s gap) is dropped, while
        // one at 40 s (35 s gap) goes through and becomes the new stamp; the default true always
        // forwards and still updates the stamp.
        if (ignoreTimeStamp || (time - timeStamp_) >= 30f)
        {
            timeStamp_ = time;
            GetRemainTransactions_Internal();
        }
    }

    /// <summary>
    /// 소모되지 않을 아이템 정보 조회
    /// </summary>
    protected abstract void GetRemainTransactions_Internal();

    /// <summary>
    /// 구매 요청
    /// </summary>
    public void Purchase(string text)
    {
        string tid = string.Empty;
        string registData = string.Empty;
        int amount = 0;
        JsonReader reader = new JsonReader(text);
        // Every token is visited, so a property that appears more than once keeps its last value,
        // and missing tid or regist_data stay empty strings.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "tid"))
                {
                    tid = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "productId"))
                {
                    // Replaces the code set by StartBilling; if productId is absent, the
                    // StartBilling value is what gets sent.
                    itemCode = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "amount"))
                {
                    amount = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "regist_data"))
                {
                    registData = JsonUtil.GetValue(reader);
                }
            }
        }
        Purchase(tid, itemCode, registData);
    }

    protected abstract void Purchase(string tid, string itemCode, string registData);

    /// <summary>
    /// 소모 처리
    /// </summary>
    public abstract void Consume(string value);

    #region 심스 메소드.

    /// <summary>
    /// SIAP 요청한 심스 정보를 서버에서 전달받는다.
    /// </summary>
    public void OnGetProducts(string text)
    {
        // An object start creates a fresh record, the following properties fill it, and the object
        // end stores it, so each product must be one flat JSON object.
        IAPSkuDetails skuDetails = null;
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsObjectStartToken(reader))
            {
                skuDetails = new IAPSkuDetails();
            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                // The first record for a code wins: a code already present, from this call or an
                // earlier one, keeps its old record and the new one is dropped.
                if (!skuList_.ContainsKey(skuDetails.itemCode))
                {
                    skuList_.Add(skuDetails.itemCode, skuDetails);
                }
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "productId"))
                {
                    skuDetails.itemCode = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "dispName"))
                {
                    skuDetails.displayName = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "dispAmount"))
                {
                    skuDetails.displayAmount = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "currencyCd"))
                {
                    skuDetails.currencyCode = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "currencySymbol"))
                {
                    skuDetails.currencySymbol = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "amount"))
                {
                    skuDetails.amount = JsonUtil.GetValue(reader);
                }
            }
        }
    }

    public abstract string GetStoreType();

    /// <summary>
    /// SIAP 심스에 등록된 상품 정보를 반환합니다.
    /// </summary>
    public Dictionary<string, IAPSkuDetails> GetSkuList()
    {
        // Returns the live static dictionary rather than a copy, so changes by a caller are seen
        // by every instance.
        return skuList_;
    }

    /// <summary>
    /// 상품 정보를 반환합니다.
    /// </summary>
    public IAPSkuDetails GetProductDetails(string itemCode)
    {
        // An unknown code yields null instead of an exception.
        if (skuList_.ContainsKey(itemCode))
            return skuList_[itemCode];
        return null;
    }

    #endregion 심스. 정보 관련

    #region 젬패키지 구매 관련

    /// <summary>
    /// 구매 프로세스 시작 전 사전 처리
    /// </summary>
    public void StartBilling(GameObject scene, string itemCode, int itemIndexId)
    {
        // The same GameObject is passed to WWWUtil, which calls onSuccessBillingStart or
        // onFailBillingStart on it.
        this.refCallbackScene = scene;
        this.itemCode = itemCode;
        this.itemIndexId = itemIndexId;

        System.Text.StringBuilder txt = new System.Text.StringBuilder();
        // Produces a path such as billingstart?itemid=X&openid=Y&storetype=googleplay; the store
        // type is read from the global Plugins.FenretosIAP instance, not from this object.
        txt.Append("billingstart?itemid=").Append(this.itemCode);
        txt.Append("&openid=").Append(FriendManager.myData.data.openid);
        txt.Append("&storetype=").Append(Plugins.FenretosIAP.GetStoreType());

        WWWUtil.instance.Get(txt.ToString(), scene,
            "onSuccessBillingStart", "onFailBillingStart",
            true, true);
    }

    public void ResetBilling()
    {
        // Clears the three values StartBilling set, so CallbackScene becomes null afterwards.
        itemIndexId = 0;
        itemCode = string.Empty;
        refCallbackScene = null;
    }

    #endregion 젬패키지 구매 관련
}
