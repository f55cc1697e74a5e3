/*
 * Holds shared static game data: four cached textures, a list of float arrays, and hex color
 * tables that HexToColor converts; DataReset destroys the textures and empties the list.
 */
using System;
using UnityEngine;

public class Game04DataUtil
{
    public static Texture2D[] m_ttTexture2Ds = new Texture2D[4];
    public static BetterList<float[]> m_listPushData = new BetterList<float[]>();
    
	/// <summary>
	/// Each entry is eight hex digits in red, green, blue, alpha order, the layout HexToColor
	/// reads.
	/// </summary>
	public static string[] _m_colors = new string[12]
    {
        "5A5A5AFF",
        "B04D9AFF",
        "40FF00FF",
        "FF4500FF",
        "FFA500FF",
        "000000FF",
        "FF001FFF",
        "688EF0FF",
        "FFFFFFFF",
        "FFFFFF64",
        "E433E5FF",
        "00000000"
    };
	public static string[] TextColor = new string[8] {
        "FF001FFF",
        "FFFFFFFF",
        "464545FF",
        "D1D1D1FF",
        "00000000",
		"61B0FFFF",
        "FFA922FF",
		"79C12FFF"
         };
	public static string[] _sArrColor = new string[3]
    {
        "FFFFFFFF",
        "3F8A4AFF",
        "3F8A4A46"
    };


	public static void DataReset()
	{
        for (int i = 0; i < m_ttTexture2Ds.Length; i++)
		{
			// Slots are nulled after Destroy so the array holds no reference to destroyed
			// textures.
			UnityEngine.Object.Destroy(m_ttTexture2Ds[i]);
			m_ttTexture2Ds[i] = null;
		}
		m_listPushData.Clear();
	}

    public static Color HexToColor(string hex)
    {
        // Needs eight hex digits without a '#'; shorter or non-hex input throws from Substring or
        // byte.Parse.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }
}
