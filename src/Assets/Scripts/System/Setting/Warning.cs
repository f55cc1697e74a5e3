/*
 * Loads a sensor or warning JsonObject whose file name comes from Config's "warningtype" value,
 * and exposes integer, double and string access through the MHJsonParser singleton. The file is
 * read once, when the singleton instance is built, so Config must already hold its object by then.
 * Save writes the object under "Output/" plus that type name. Unlike the other two setting
 * holders, m_json has a public setter, so callers can replace the whole object.
 */
using System.Net.Json;
using UnityEngine;

public class Warning : SingletonA<Warning>
{
    public JsonObject m_json { get; set; }

    private string m_strWarningType;

    /// <summary>
    /// The cast throws if Config's object is not a JsonObjectCollection. When the object is null,
    /// the constructor returns early, leaving m_json and m_strWarningType unset.
    /// </summary>
    private Warning() 
    {
        JsonObjectCollection config = (JsonObjectCollection)SingletonA<Config>.Instance.m_json;

        if (config == null)
        {
            return;   
        }

        // The same string picks the file to read now and the file name Save uses later. For
        // example, a value of "typeA" reads that sensor config and saves to "Output/typeA".
        string warningType = SingletonA<Config>.Instance.GetValueString("warningtype");
        m_strWarningType = warningType;

        m_json = MHFileManager.ReadSensorConfig(warningType);
        // Logs the loaded type name at error level.
        Debug.LogError($"{warningType} Load...");
    }

    public void Release()
    {
        m_json = null;
    }

    public void Save()
    {
        MHFileManager.Write($"Output/{m_strWarningType}", m_json);
    }

    public int GetValueInt(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetIntegerValue(m_json, key);
    }

    public int GetValueInt(string key, int nIdx)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);
        string arr = SingletonA<MHJsonParser>.Instance.GetArrayValue(js, nIdx);

        if (arr == null)
        {
            return 0;
        }

        return System.Convert.ToInt32(arr);
    }

    public double GetValueDouble(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetDoubleValue(m_json, key);
    }

    public double GetValueDouble(string key, int nIdx)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);
        string arr = SingletonA<MHJsonParser>.Instance.GetArrayValue(js, nIdx);

        if (arr == null)
        {
            return 0;
        }

        return System.Convert.ToDouble(arr);
    }

    public void SetObjectValue(string key, string value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(string key, int value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetArrayValue(string key, int nIdx, string value)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);

        if (js == null)
        {
            return;
        }

        SingletonA<MHJsonParser>.Instance.SetArrayValue(js, nIdx, value);
    }

    public void SetArrayValue(string key, int nIdx, int value)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);

        if (js == null)
        {
            return;
        }

        SingletonA<MHJsonParser>.Instance.SetArrayValue(js, nIdx, value);
    }
}
