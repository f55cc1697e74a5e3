/*
 * Holds one named game-settings JsonObject, loaded from a name given at run time rather than at
 * construction. Load must run before any getter or setter; until then m_json is null. Getters and
 * setters delegate to the MHJsonParser singleton. Indexed overloads treat the value under a key as
 * an array and return 0 or false when the element is missing. Save writes the edited object to a
 * path made from the loaded name. LevelSettingPage reads and writes its "nLevelPoint" array here,
 * and MovedHitEFF reads "nPanelty".
 */
using System;
using System.Net.Json;
using UnityEngine;

public class Setting : SingletonA<Setting>
{
    private string m_strSettingName;
    private JsonObject m_json;

    private Setting()
    {
        
    }

    public void Release()
    {
        m_json = null;
    }

    /// <summary>
    /// Keeps the name so that Save can build its output path from it. Calling Load again replaces
    /// the object, and unsaved edits to the previous one are lost.
    /// </summary>
    public void Load(string setting)
    {
        m_strSettingName = setting;
        m_json = MHFileManager.ReadGameConfig(setting);
    }

    /// <summary>
    /// Output goes under "Output/" plus the loaded name, so Load("easy") followed by Save writes to
    /// "Output/easy". The loaded file is not overwritten under the same name.
    /// </summary>
    public void Save()
    {
        MHFileManager.Write($"Output/{m_strSettingName}", m_json);
    }

    public bool GetValueBool(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetBoolValue(m_json, key);
    }

    /// <summary>
    /// Only the exact string "True" gives true. "False", "true", "1", any other text and a missing
    /// element all give false, because bValue starts false.
    /// </summary>
    public bool GetValueBool(string key, int nIdx)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);
        string arr = SingletonA<MHJsonParser>.Instance.GetArrayValue(js, nIdx);

        if(arr == null)
        {
            return false;
        }

        bool bValue = false;
        if(arr.Equals("False"))
        {
            bValue = false;
        }
        else if(arr.Equals("True"))
        {
            bValue = true;
        }

        return bValue;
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

    public float GetValueFloat(string key)
    {
        return SingletonA<MHJsonParser>.Instance.GetFloatValue(m_json, key);
    }

    /// <summary>
    /// Parses the element as a double and then narrows it, so "0.25" gives 0.25f. A missing element
    /// gives 0.
    /// </summary>
    public float GetValueFloat(string key, int nIdx)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);
        string arr = SingletonA<MHJsonParser>.Instance.GetArrayValue(js, nIdx);

        if (arr == null)
        {
            return 0;
        }

        return (float)Convert.ToDouble(arr);
    }

    public void SetObjectValue(string key, string value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(string key, int value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(string key, float value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    internal void SetObjectValue(string key, bool value)
    {
        SingletonA<MHJsonParser>.Instance.SetObjectValue(m_json, key, value);
    }

    /// <summary>
    /// Returns quietly when key holds no JsonObject. In that case the value is dropped and nothing
    /// reports it. The other SetArrayValue overloads below behave the same way.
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

    public void SetArrayValue(string key, int nIdx, bool value)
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

    public void SetArrayValue(string key, int nIdx, float value)
    {
        JsonObject js = SingletonA<MHJsonParser>.Instance.GetJsonObject(m_json, key);

        if (js == null)
        {
            return;
        }

        SingletonA<MHJsonParser>.Instance.SetArrayValue(js, nIdx, value);
    }
}
