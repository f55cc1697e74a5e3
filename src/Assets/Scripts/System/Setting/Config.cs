/*
 * Holds the top-level configuration as one JsonObject, read by MHFileManager.ReadConfig when the
 * singleton instance is built. Callers read or change single values through the MHJsonParser
 * singleton. Changes stay in memory until Save writes the whole object back under the name
 * "config". After Release the object is null, and every later read or write passes null to the
 * parser. Warning's constructor reads this object and its "warningtype" entry.
 */
using System.Net.Json;
using UnityEngine;

public class Config : SingletonA<Config>
{
    public JsonObject m_json { get; private set; }

    private Config() 
    {
        m_json = MHFileManager.ReadConfig();
    }

    public void Release()
    {
        m_json = null;
    }

    public void Save()
    {
        MHFileManager.Write("config", m_json);
    }

    public bool GetValueBool(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetBoolValue(m_json, key);
    }

    public int GetValueInt(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetIntegerValue(m_json, key);
    }

    /// <summary>
    /// Indexed read: takes the JsonObject stored under key, gets element nIdx as a string and
    /// converts it with Convert.ToInt32, so "42" gives 42. A null element gives 0, and text that is
    /// not an integer makes Convert throw.
    /// </summary>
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

    public string GetValueString(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetStringValue(m_json, key);
    }

    public void SetObjectValue(string key, string value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(string key, int value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    /// <summary>
    /// Returns quietly when key holds no JsonObject, so writes only reach keys that already hold
    /// one.
    /// </summary>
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
