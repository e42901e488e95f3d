/*
 * Three read-only views over enhancement JSON: a character record, an equipment enhancement result
 * and an equipment record. Each keeps the JSONObject passed to its constructor, and every property
 * reads its key again on each access. Nothing is cached, so values follow that object as it
 * stands.
 */
using UnityEngine;

public class EnhanceSeverCharacterData : JSONData
{
    public EnhanceSeverCharacterData(JSONObject data)
    {
        jsonData = data;
    }

    /// <summary>
    /// Reads the key "enchant_lv", not a key named after the property.
    /// </summary>
    public int
    enhanceLv
    {
        get { return jsonData.GetInt("enchant_lv"); }
    }

    public int
    ctype
    {
        get { return jsonData.GetInt("ctype"); }
    }

    public int
    csn
    {
        get { return jsonData.GetInt("csn"); }
    }

    public int
    exp
    {
        get { return jsonData.GetInt("exp"); }
    }

    public int
    grade
    {
        get { return jsonData.GetInt("grade"); }
    }

    public int
    level
    {
        get { return jsonData.GetInt("lv"); }
    }

    /// <summary>
    /// The server sends this flag as an integer; any non-zero value reads as true.
    /// </summary>
    public bool
    new_char_hist
    {
        get { return jsonData.GetInt("new_char_hist") != 0; }
    }

    public bool
    delete_from_char_hist
    {
        get { return jsonData.GetInt("delete_from_char_hist") != 0; }
    }
}

public class EquipmentEnhanceSeverData : JSONData
{
    public EquipmentEnhanceSeverData(JSONObject data)
    {
        jsonData = data;
    }

    public int
    error
    {
        get { return jsonData.GetInt("err"); }
    }

    public string
    reason
    {
        get { return jsonData.GetString("reason"); }
    }

    /// <summary>
    /// True when detail.success is false, so callers test for failure rather than success.
    /// </summary>
    public bool
    enhancefail
    {
        get { return !jsonData.GetJSONObject("detail").GetBoolean("success"); }
    }

    public int
    enhance_cnt
    {
        get { return jsonData.GetJSONObject("detail").GetInt("enhance_cnt"); }
    }

    /// <summary>
    /// This reads detail.item as an integer, while equipment below reads the same key as an object;
    /// use whichever matches the response shape.
    /// </summary>
    public int
    item
    {
        get { return jsonData.GetJSONObject("detail").GetInt("item"); }
    }

    public string
    isn
    {
        get { return jsonData.GetJSONObject("detail").GetString("isn"); }
    }

    /// <summary>
    /// Every detail property looks up the "detail" sub-object again on each access.
    /// </summary>
    public string[]
    m_isn
    {
        get { return jsonData.GetJSONObject("detail").GetStringArray("m_isn"); }
    }

    public int
    coin
    {
        get { return jsonData.GetJSONObject("detail").GetInt("coin"); }
    }

    public JSONObject
    equipment
    {
        get { return jsonData.GetJSONObject("detail").GetJSONObject("item"); }
    }
}

public class EnhanceSeverEquipmentData : JSONData
{
    public EnhanceSeverEquipmentData(JSONObject data)
    {
        jsonData = data;
    }

    public int
    enhanceLv
    {
        get { return jsonData.GetInt("enchant_lv"); }
    }

    /// <summary>
    /// In this record isn is read as an integer, while EquipmentEnhanceSeverData.isn reads it as a
    /// string.
    /// </summary>
    public int
    isn
    {
        get { return jsonData.GetInt("isn"); }
    }

    public int
    item_id
    {
        get { return jsonData.GetInt("item_id"); }
    }

    /// <summary>
    /// Returns the raw "equip_yn" integer without converting it to a bool.
    /// </summary>
    public int
    equiped
    {
        get { return jsonData.GetInt("equip_yn"); }
    }
}
