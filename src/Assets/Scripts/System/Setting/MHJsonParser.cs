using System;
using System.Globalization;
using System.Net.Json;

// Reads and changes values of a parsed JSON object (System.Net.Json).
// A null object, a missing key or an index out of range gives null / 0 / false.
public class MHJsonParser : SingletonA<MHJsonParser>
{
    private MHJsonParser()
    {

    }

    // Null or blank text gives null; text that is not JSON throws System.Text.Json.JsonException.
    public JsonObject Parse(string text)
    {
        return new JsonTextParser().Parse(text);
    }

    public JsonObject GetJsonObject(JsonObject json, string key)
    {
        JsonObjectCollection collection = json as JsonObjectCollection;

        if (collection == null || key == null)
        {
            return null;
        }

        return collection[key];
    }

    public bool GetBoolValue(JsonObject json, string key)
    {
        JsonObject value = GetJsonObject(json, key);

        return value is JsonBooleanValue && ((JsonBooleanValue)value).Value;
    }

    public int GetIntegerValue(JsonObject json, string key)
    {
        return ToInt(GetJsonObject(json, key));
    }

    public double GetDoubleValue(JsonObject json, string key)
    {
        return ToDouble(GetJsonObject(json, key));
    }

    public float GetFloatValue(JsonObject json, string key)
    {
        return (float)GetDoubleValue(json, key);
    }

    // Text of a string value; a number or a bool gives its text too.
    public string GetStringValue(JsonObject json, string key)
    {
        return ToText(GetJsonObject(json, key));
    }

    // Element nIdx of an array as text: "3", "0.5" (invariant culture), "True" / "False", the string itself;
    // an object or array element gives its JSON text.
    public string GetArrayValue(JsonObject json, int nIdx)
    {
        JsonArrayCollection array = json as JsonArrayCollection;

        if (array == null || nIdx < 0 || nIdx >= array.Count)
        {
            return null;
        }

        JsonObject value = array[nIdx];

        if (value is JsonCollection)
        {
            return value.ToString();
        }

        return ToText(value);
    }

    public void SetObjectValue(JsonObject json, string key, string value)
    {
        SetMember(json, new JsonStringValue(key, value));
    }

    public void SetObjectValue(JsonObject json, string key, int value)
    {
        SetMember(json, new JsonNumericValue(key, value));
    }

    public void SetObjectValue(JsonObject json, string key, float value)
    {
        SetMember(json, new JsonNumericValue(key, FloatToDouble(value)));
    }

    public void SetObjectValue(JsonObject json, string key, bool value)
    {
        SetMember(json, new JsonBooleanValue(key, value));
    }

    public void SetArrayValue(JsonObject json, int nIdx, string value)
    {
        SetElement(json, nIdx, new JsonStringValue(null, value));
    }

    public void SetArrayValue(JsonObject json, int nIdx, int value)
    {
        SetElement(json, nIdx, new JsonNumericValue(null, value));
    }

    public void SetArrayValue(JsonObject json, int nIdx, float value)
    {
        SetElement(json, nIdx, new JsonNumericValue(null, FloatToDouble(value)));
    }

    public void SetArrayValue(JsonObject json, int nIdx, bool value)
    {
        SetElement(json, nIdx, new JsonBooleanValue(null, value));
    }

    // Replaces the member of that name where it stands, or adds it.
    private void SetMember(JsonObject json, JsonObject value)
    {
        JsonObjectCollection collection = json as JsonObjectCollection;

        if (collection == null || value.Name == null)
        {
            return;
        }

        for (int i = 0; i < collection.Count; i++)
        {
            if (collection[i] != null && value.Name.Equals(collection[i].Name))
            {
                collection[i] = value;
                return;
            }
        }

        collection.Add(value);
    }

    // Replaces element nIdx; an index out of range changes nothing.
    private void SetElement(JsonObject json, int nIdx, JsonObject value)
    {
        JsonArrayCollection array = json as JsonArrayCollection;

        if (array == null || nIdx < 0 || nIdx >= array.Count)
        {
            return;
        }

        array[nIdx] = value;
    }

    private static int ToInt(JsonObject value)
    {
        return Convert.ToInt32(ToDouble(value));
    }

    private static double ToDouble(JsonObject value)
    {
        return value is JsonNumericValue ? ((JsonNumericValue)value).Value : 0;
    }

    private static string ToText(JsonObject value)
    {
        if (value is JsonStringValue)
        {
            return ((JsonStringValue)value).Value;
        }

        if (value is JsonNumericValue)
        {
            return ((JsonNumericValue)value).Value.ToString(CultureInfo.InvariantCulture);
        }

        if (value is JsonBooleanValue)
        {
            return ((JsonBooleanValue)value).Value.ToString();
        }

        return null;
    }

    // 0.1f is kept as 0.1, not 0.100000001490116.
    private static double FloatToDouble(float value)
    {
        return double.Parse(value.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
