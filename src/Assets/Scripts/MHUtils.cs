/*
 * Static helpers for a Unity scene: component copying by reflection, screen-point picking with 2D
 * raycasts, struct and byte-array conversion through unmanaged memory, hand-rolled digit parsing
 * over char buffers, and logging and debug-line drawing. The digit helpers build on one another:
 * IsDigit feeds IndexDigit and CharToInt, and StringToIntParse combines them with Strlen. The
 * m_bLog flag gates error logging and every drawing helper, but not LogToFile. The drawing helpers
 * and LogToFile reuse shared static scratch fields, so every call overwrites them.
 */
using System;
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public class MHUtils : MonoBehaviour
{
    /// <summary>
    /// Read back through GetDevMode.
    /// </summary>
    public static ENUM_DEV_MODE m_devMode = ENUM_DEV_MODE.Debug;
    public static bool m_bLog = true;


    /// <summary>
    /// Scratch values reused so that picking and drawing do not allocate a new vector on each call.
    /// </summary>
    static  Vector2 m_vec = new Vector2();
    static Vector3 m_vec1 = new Vector3();
    static Vector3 m_vec2 = new Vector3();
    static StringBuilder m_strBuilder = new StringBuilder();


    /// <summary>
    /// Adds a component of the original's runtime type to the destination, then copies every public
    /// field value across by reflection; properties are not copied.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    public static TimeSpan GetElapseTime(DateTime nowTime, DateTime oldTime)
    {
        return nowTime - oldTime;
    }

    /// <summary>
    /// Splits the text at three marker characters and reads the digits before each as days, hours
    /// and minutes, e.g. "2일3시15분" gives 2 days, 3 hours and 15 minutes; a missing marker or
    /// non-numeric part throws.
    /// </summary>
    public static TimeSpan GetKorToTime(string strKor)
    {
        int indexDay = strKor.IndexOf('일');
        string strDay = strKor.Substring(0, indexDay);
        strKor = strKor.Substring(indexDay + 1, strKor.Length - (indexDay + 1));

        int indexTime = strKor.IndexOf('시');
        string strHour = strKor.Substring(0, indexTime);
        strKor = strKor.Substring(indexTime + 1, strKor.Length - (indexTime + 1));
        int indexMin = strKor.IndexOf('분');
        string strMinute = strKor.Substring(0, indexMin);

        return new TimeSpan(int.Parse(strDay), int.Parse(strHour), int.Parse(strMinute), 0);
    }

    /// <summary>
    /// Matches on the camera's name with an exact, case-sensitive comparison.
    /// </summary>
    public static Camera GetCamera(string name)
    {
        Camera camera = null;

        int allCameraCount = Camera.allCamerasCount;
        for (int i = 0; i < allCameraCount; ++i)
        {
            camera = Camera.allCameras[i];
            if (camera.name.Equals(name))
                return camera;
        }

        return camera;
    }

    public static GameObject GetTouchedObject(float x, float y, Camera camera)
    {
        if (camera == null)
            return null;

        // Vector2 is a struct, so this takes a copy and the shared field itself is not changed.
        Vector2 vec = m_vec;
        vec.x = x;
        vec.y = y;
        // A zero-direction raycast only hits colliders overlapping the converted world point,
        // which makes it a point pick.
        RaycastHit2D hit = Physics2D.Raycast(camera.ScreenToWorldPoint(vec), Vector2.zero);

        if (hit.collider != null)
        {
            return hit.collider.gameObject;
        }

        return null;
    }

    public static GameObject GetTouchedObject(float x, float y)
    {
        Vector2 vec = m_vec;
        vec.x = x;
        vec.y = y;
        // The coordinates are used directly as a world position, with no camera conversion.
        RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero);

        if (hit.collider != null)
        {
            return hit.collider.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Removes every non-digit before parsing, so "a1-2b3" gives 123 and a minus sign is dropped;
    /// text with no digits throws.
    /// </summary>
    public static int StringToInt(string src)
    {
        return int.Parse(Regex.Replace(src, @"\D", ""));
    }

    public static int Length(object obj)
    {
        return System.Runtime.InteropServices.Marshal.SizeOf(obj);
    }

    /// <summary>
    /// Copies the object's marshalled layout through temporary unmanaged memory, which is freed
    /// before returning.
    /// </summary>
    public static Byte[] StructToByte(object obj)
    {
        int size = System.Runtime.InteropServices.Marshal.SizeOf(obj);
        Byte[] buffer = new Byte[size];

        System.IntPtr intptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        System.Runtime.InteropServices.Marshal.StructureToPtr(obj, intptr, true);
        System.Runtime.InteropServices.Marshal.Copy(intptr, buffer, 0, size);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(intptr);

        return buffer;
    }

    public static T ByteToStruct<T>(byte[] buffer) where T : struct
    {
        int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
        // The buffer must hold at least one whole T; extra trailing bytes are ignored.
        if (size > buffer.Length)
        {
            throw new System.Exception();
        }

        IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        Marshal.Copy(buffer, 0, ptr, size);
        T result = (T)Marshal.PtrToStructure(ptr, typeof(T));
        Marshal.FreeHGlobal(ptr);

        return result;
    }

    public static T ByteToStruct<T>(byte[] buffer, int startIndex) where T : struct
    {
        int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
        // Counts only the bytes from startIndex onward, e.g. an 8-byte T at index 4 needs a buffer
        // of at least 12.
        if (size > buffer.Length - startIndex)
        {
            throw new System.Exception();
        }

        IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        Marshal.Copy(buffer, startIndex, ptr, size);
        T result = (T)Marshal.PtrToStructure(ptr, typeof(T));
        Marshal.FreeHGlobal(ptr);

        return result;
    }

    /// <summary>
    /// Reads dash-separated hex pairs, e.g. "0A-FF" gives {10, 255}.
    /// </summary>
    public static Byte[] BitToByte(string bit)
    {
        string[] nums = bit.Split('-');
        byte[] ret = new byte[nums.Length];

        for (int i = 0; i < nums.Length; ++i)
        {
            ret[i] = Convert.ToByte(nums[i], 16);
        }

        return ret;
    }

    /// <summary>
    /// Counts characters up to the first zero terminator; the post-increment passes the terminator,
    /// so one is subtracted.
    /// </summary>
    public static int Strlen(char[] c)
    {
        int ret = 0;
        while (true)
        {
            if (c[ret++] == 0)
                break;
        }

        return ret - 1;
    }

    public static int Strlen(byte[] b)
    {
        int ret = 0;
        while (true)
        {
            if (b[ret++] == 0)
                break;
        }

        return ret - 1;
    }

    public static int Strlen(string s)
    {
        // Appending a terminator makes the scan stop at the end of the string or at an earlier
        // embedded zero.
        return Strlen((s + "\0").ToCharArray());
    }

    public static bool IsDigit(char c)
    {
        if (c < '0')
            return false;
        if (c > '9')
            return false;
        return true;
    }

    /// <summary>
    /// Returns the index of the first digit, or the buffer length when there is none.
    /// </summary>
    public static int IndexDigit(char[] buff)
    {
        int n = buff.Length;

        if (n <= 0)
            return -1;

        int i;
        for (i = 0; i < n; ++i)
        {
            if (IsDigit(buff[i]) == true)
                break;
        }

        return i;
    }

    /// <summary>
    /// Reads right to left, multiplying each digit by a growing power of ten, e.g. "407" is 7×1 +
    /// 0×10 + 4×100; empty input or any non-digit gives -1.
    /// </summary>
    public static int CharToInt(char[] buff)
    {
        int cnt = 1;
        int ret = 0;
        int n = buff.Length;

        if (n <= 0)
            return -1;

        for (int i = n - 1; i >= 0; --i)
        {
            if (IsDigit(buff[i]) == false)
            {
                return -1;
            }
            ret += (buff[i] - '0') * cnt;
            cnt = cnt * 10;
        }


        return ret;
    }

    public static int CharToInt(string str)
    {
        return CharToInt(str.ToCharArray());
    }

    /// <summary>
    /// Reads the first run of digits before the zero terminator, then shifts the rest of the buffer
    /// to the front so the number is consumed. With "ab12cd\0" it returns 12 and the buffer starts
    /// "cd\0". With no digits, cnt stays 0 and CharToInt returns -1.
    /// </summary>
    public static int StringToIntParse(char[] buff)
    {
        int n = buff.Length;

        if (n <= 0)
            return -1;

        int idx = Strlen(buff);
        if (idx <= 0)
            return -1;

        char[] src = new char[idx];
        char c;
        int cnt = 0;
        int i = IndexDigit(buff);
        while (i < idx)
        {
            c = buff[i];
            if (IsDigit(c) == false)
                break;
            src[cnt++] = c;
            ++i;
        }
        int num = CharToInt(new string(src, 0, cnt));
        int j = 0;
        while (j < n && i < n)
        {
            buff[j++] = buff[i++];
            if (i >= n)
                break;
        }
        buff[j] = '\0';

        return num;
    }

    public static ENUM_DEV_MODE GetDevMode()
    {
        return m_devMode;
    }

    public static void LogError(object strLog)
    {
        if (m_bLog == false)
            return;

        Debug.LogError(strLog);
    }

    public static void LogError(string strLog)
    {
        if (m_bLog == false)
            return;

        Debug.LogError(strLog);
    }

    public static void LogError(string format, params object[] args)
    {
        if (m_bLog == false)
            return;

        Debug.LogError(string.Format(format, args));
    }

    /// <summary>
    /// Appends the text plus CRLF to a file in AppManager.OutputPath; m_bLog does not gate this.
    /// </summary>
    public static void LogToFile(string strLog, string strFileName)
    {
        m_strBuilder.Length = 0;
        m_strBuilder.Append(strLog);
        m_strBuilder.Append("\r\n");
        MHFileManager.WriteFile(AppManager.OutputPath, strFileName,
             m_strBuilder.ToString(),
            System.IO.FileMode.Append);
    }

    public static void DrawLine(Vector3 vec1, Vector3 vec2)
    {
        if (m_bLog == false)
            return;

        Debug.DrawLine(vec1, vec2, Color.red);

    }

    public static void DrawLine(float x1, float y1, float x2, float y2)
    {
        if (m_bLog == false)
            return;

        m_vec1.x = x1;
        m_vec1.y = y1;
        m_vec2.x = x2;
        m_vec2.y = y2;

        Debug.DrawLine(m_vec1, m_vec2, Color.red);

    }

    /// <summary>
    /// Flattens the bounds onto the plane of its centre's z and draws the four x-y edges; m_bLog is
    /// checked inside DrawLine.
    /// </summary>
    public static void DrawBounds(Bounds b)
    {
        Vector3 v3Center = b.center;
        Vector3 v3Min = b.center - b.extents;
        Vector3 v3Max = b.center + b.extents;


        v3Min.z = v3Center.z;
        v3Max.z = v3Center.z;

        // These become the other two corners: (max x, min y) and (min x, max y).
        m_vec1 = v3Min;
        m_vec1.x = v3Max.x;
        m_vec2 = v3Max;
        m_vec2.x = v3Min.x;

        DrawLine(v3Min, m_vec1); // x
        DrawLine(v3Min, m_vec2);
        DrawLine(m_vec1, v3Max);
        DrawLine(m_vec2, v3Max);
    }

    public static void DrawRect(float x, float y, float w, float h)
    {
        if (m_bLog == false)
            return;

        // Traces the four edges in turn, from (x, y) round to (x, y + h) and back.
        DrawLine(x, y, x + w, y);
        DrawLine(x + w, y, x + w, y + h);
        DrawLine(x + w, y + h, x, y + h);
        DrawLine(x, y + h, x, y);
    }

    public static void DrawDot(float x, float y, float size)
    {
        if (m_bLog == false)
            return;

        // Left Top
        float half = size / 2.0f;
        // Offsets by half the size to centre the square on (x, y), e.g. size 4 at (10, 10) draws
        // from (8, 8) to (12, 12).
        DrawRect(x - half, y - half, size, size);
    }
}
