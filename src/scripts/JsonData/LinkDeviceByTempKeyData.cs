/// <summary>
/// Wraps a parsed server reply to the temp-key device-link request. The error code and reason are
/// read from the top level, and the temp key and openid from the nested "detail" object.
/// </summary>
public class LinkDeviceByTempKeyData : JSONData
{
    public LinkDeviceByTempKeyData(JSONObject data)
    {
        jsonData = data;
    }

    public int error
    {
        get
        {
            return jsonData.GetInt("err");
        }
    }

    public string reason
    {
        get
        {
            return jsonData.GetString("reason");
        }
    }

    public string temp_key
    {
        get
        {
            return jsonData.GetJSONObject("detail").GetString("temp_key");
        }
    }

    public string openid
    {
        get
        {
            return jsonData.GetJSONObject("detail").GetString("openid");
        }
    }
}
