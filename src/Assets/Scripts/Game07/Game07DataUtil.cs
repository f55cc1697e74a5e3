/*
 * Keeps shared static data for Game07: a list of float arrays and two tables of eight-digit hex
 * color strings, which HexToColor turns into Unity colors.
 */
using UnityEngine;
using System.Globalization;

public class Game07DataUtil
{
    public static BetterList<float[]> m_listPushData = new BetterList<float[]>();

	/// <summary>
	/// Each entry is in RRGGBBAA order, matching how HexToColor reads it.
	/// </summary>
	public static string[] _m_colors = { "5A5A5AFF","B04D9AFF","40FF00FF","FF4500FF","FFA500FF","000000FF","FF001FFF","688EF0FF","FFFFFFFF","FFFFFF64","E433E5FF","00000000"};
	public static string[] TextColor = { "FF001FFF", "FFFFFFFF", "464545FF", "D1D1D1FF", "00000000", "61B0FFFF", "FFA922FF", "79C12FFF"};

	/// <summary> 
	/// HEX代码转换为 Color
	/// </summary>
	public static Color HexToColor(string hex){
		// Only the first eight characters are read. A shorter string makes Substring throw, and
		// non-hex digits make byte.Parse throw.
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a	 = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);

		// Color32 converts to Color by dividing each byte by 255, so for example 0x80 becomes
		// about 0.502.
		return new Color32(r, g, b, a);
	}
}
