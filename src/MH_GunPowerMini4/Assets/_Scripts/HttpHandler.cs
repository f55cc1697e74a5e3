/*
 * Keeps a local JSON record of play count, run index, serial and board number, and sends per-game
 * and counting records through a GPHttp client. ReadCount must run first, because it loads the
 * jObject that the other methods read and write. SendDataServer sends both records and keeps
 * parsed copies of them. When OnReceiveData later gets a reply containing "err" on index 2 or 1,
 * the matching copy is appended to the backlog array "gd" or "ca" inside jGameObject, and the
 * whole backlog is written to disk. ReadLocalData sets the backlog file name and reloads it, so it
 * should run before SaveLocalData.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net.Json;
using GPHttpUtil;
using UnityEngine.UI;
using System.Net.NetworkInformation;
using System.Linq;
using System.IO;

public class HttpHandler : Singleton<HttpHandler>
{
    private GPHttp GPHttp;

    private readonly string PATH = @"C:\GunPower\GunPower\Launcher\Output";
    private readonly string FILE = @"\69302b7568.qsx";

    private readonly string PATH2 = @"C:\GunPower\GunPower\Launcher\Output\Captsq";
    /// <summary>
    /// Not readonly because ReadLocalData prefixes it with a name; for n = "A" it becomes \A.gvj
    /// under PATH2.
    /// </summary>
    private string FILE2 = @".gvj";

    private HttpHandler()
    {
        GPHttp = new GPHttp();
        // Replies from GPHttp arrive in OnReceiveData with a channel index and the raw reply text.
        GPHttp.SetCallbackReadEnded(OnReceiveData);
    }

    private string _sMac;

    /// <summary>
    /// Parsed contents of the info file, filled by ReadCount and null until then.
    /// </summary>
    private JsonObject jObject;

    /// <summary>
    /// Backlog root holding the "gd" and "ca" arrays. jGameArray and jCalArray refer to those
    /// arrays after ReadLocalData or after a failed send.
    /// </summary>
    private JsonObject jGameObject;
    private JsonArrayCollection jGameArray;

    private JsonArrayCollection jCalArray;

    private string user;

    private bool _bIsOpenServer;

    /// <summary>
    /// Parsed copies of the last game and counting records, held until a reply arrives. A reply
    /// containing "err" moves them into the backlog and then clears them.
    /// </summary>
    private JsonObjectCollection _tempJsonG;
    private JsonObjectCollection _tempJsonC;


    private void OnReceiveData(int index, string rec)
    {
        Debug.LogError($"index : {index}, data : {rec}");

        // Index 1 pairs with the counting copy and "ca", and index 2 with the game copy and "gd".
        // A reply without "err" leaves the copy in place until the next SendDataServer overwrites
        // it.
        if (index == 1)
        {
            if (rec.Contains("err"))
            {
                if (jCalArray == null)
                {
                    jCalArray = new JsonArrayCollection();
                    jCalArray.Add(new JsonObjectCollection(null, _tempJsonC));
                }
                else
                {
                    // At 100000 entries the oldest entry is dropped before the new one is added,
                    // so the array never grows past that count.
                    if (jCalArray.Count == 100000)
                        jCalArray.RemoveAt(0);

                    jCalArray.Add(new JsonObjectCollection(null, _tempJsonC));
                }

                if (jGameObject != null)
                {
                    JsonObjectCollection tempJson = jGameObject as JsonObjectCollection;
                    bool isExist = false;

                    // The "ca" entry is replaced if present and appended otherwise, so the root
                    // never holds two arrays with that name.
                    for (int i = 0; i < tempJson.Count; i++)
                    {
                        if (tempJson[i].Name.Equals("ca"))
                        {
                            tempJson[i] = new JsonArrayCollection("ca", jCalArray);
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                        tempJson.Add(new JsonArrayCollection("ca", jCalArray));

                    jGameObject = tempJson;
                }
                else
                {
                    JsonObjectCollection tempJson = new JsonObjectCollection();
                    tempJson.Add(new JsonArrayCollection("ca", jCalArray));
                    jGameObject = tempJson;
                }

                Debug.Log(jGameObject.ToString());

                // The full backlog, both arrays, is rewritten to the file on each failed reply.
                SaveLocalData();

                _tempJsonC = null;
            }
        }
        else if (index == 2)
        {
            if (rec.Contains("err"))
            {
                if (jGameArray == null)
                {
                    jGameArray = new JsonArrayCollection();
                    jGameArray.Add(new JsonObjectCollection(null, _tempJsonG));
                }
                else
                {
                    if (jGameArray.Count == 100000)
                        jGameArray.RemoveAt(0);

                    jGameArray.Add(new JsonObjectCollection(null, _tempJsonG));
                }

                if (jGameObject != null)
                {
                    JsonObjectCollection json = jGameObject as JsonObjectCollection;
                    bool isExist = false;

                    for (int i = 0; i < json.Count; i++)
                    {
                        if (json[i].Name.Equals("gd"))
                        {
                            json[i] = new JsonArrayCollection("gd", jGameArray);
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                        json.Add(new JsonArrayCollection("gd", jGameArray));

                    jGameObject = json;
                }
                else
                {
                    JsonObjectCollection json = new JsonObjectCollection();
                    json.Add(new JsonArrayCollection("gd", jGameArray));
                    jGameObject = json;
                }

                Debug.Log(jGameObject.ToString());

                SaveLocalData();

                _tempJsonG = null;
            }
        }
    }

    public int playCount { get; private set; }
    public int gpcIndex { get; private set; }

    /// <summary>
    /// Loads the info file and caches playCount and user. If the stored board number equals one
    /// fixed value, "S\n" is sent on serial channel 1.
    /// </summary>
    public void ReadCount()
    {
        string filePath = $"{PATH}{FILE}";
        jObject = MHJsonParser.Instance.Parse(GPHttp.GetGameInformation(filePath));
        playCount = MHJsonParser.Instance.GetIntegerValue(jObject, "playCount");

        var pcb = MHJsonParser.Instance.GetStringValue(jObject, "pcbNO");
        user = MHJsonParser.Instance.GetStringValue(jObject, "user");

        if (pcb.Equals("00NSMT00000000001JAN2000GUNPOWER"))
        {
            MHSerialInterface.Instance.SendData(1, "S\n");
        }
    }

    public void ReadPcbNo(string pcb)
    {
        // Updates the board number in memory and on disk before reporting user, serial and board
        // number through UpdateDevice. ReadCount must have run first so that jObject exists.
        MHJsonParser.Instance.SetObjectValue(jObject, "pcbNO", pcb);

        string filePath = $"{PATH}{FILE}";

        GPHttp.SetGameInformation(jObject.ToString(), filePath);

        JsonObjectCollection jsonObj = new JsonObjectCollection
        {
            new JsonStringValue("user", user),
            new JsonStringValue("serial", MHJsonParser.Instance.GetStringValue(jObject, "serial")),
            new JsonStringValue("pcb", MHJsonParser.Instance.GetStringValue(jObject, "pcbNO"))
        };
 
        GPHttp.UpdateDevice(jsonObj.ToString());

    }

    public void WriteCount(int count)
    {

        // playCount drops by count, and gpcIndex is re-read from jObject and raised by one; both
        // are then written in a single save. For example, playCount 10, count 1 and a stored
        // gpcIndex of 7 give 9 and 8.
        playCount -= count;
        gpcIndex = MHJsonParser.Instance.GetIntegerValue(jObject, "gpcIndex");
        ++gpcIndex;
        MHJsonParser.Instance.SetObjectValue(jObject, "gpcIndex", gpcIndex);

        string filePath = $"{PATH}{FILE}";
        MHJsonParser.Instance.SetObjectValue(jObject, "playCount", playCount);

        GPHttp.SetGameInformation(jObject.ToString(), filePath);
    }

    public void SendDataServer(string gametype, float score, int time,int counting,BetterList<float[]> m_listPushData)
    {

        if (_sMac == null)
        {
            // The MAC address is taken once from the first interface that GetAllNetworkInterfaces
            // returns, then cached for later calls.
            _sMac = NetworkInterface.GetAllNetworkInterfaces().Select(nc => nc.GetPhysicalAddress()).ToArray()[0].ToString();
        }

        // Each float[] in m_listPushData becomes a nested JSON array of numbers, keeping both the
        // list order and the element order.
        JsonArrayCollection jArraydata = new JsonArrayCollection();
        for (int i = 0; i < m_listPushData.size; i++)
        {
            float[] temp = m_listPushData[i];
            JsonArrayCollection jArray = new JsonArrayCollection();
            for (int j = 0; j < temp.Length; j++)
            {
                jArray.Add(new JsonNumericValue(null, temp[j]));
            }
            jArraydata.Add(jArray);
        }
      

        string serial = MHJsonParser.Instance.GetStringValue(jObject, "serial");
        string pcb = MHJsonParser.Instance.GetStringValue(jObject, "pcbNO");

        JsonObjectCollection logData = new JsonObjectCollection
        {
                new JsonStringValue("gametype", gametype),
                new JsonStringValue("user", user),
                new JsonNumericValue("index", gpcIndex),
                new JsonStringValue("serial", serial),
                new JsonStringValue("pcb", pcb),
                new JsonStringValue("mac", _sMac),
                new JsonNumericValue("gamescore", score),
                new JsonNumericValue("gameplaytime", time),
                new JsonArrayCollection("data",jArraydata)
        };

        GPHttp.WriteGameData(logData.ToString());
        // Parsing the serialized text gives an independent copy, so the Clear at the end does not
        // empty the pending records kept for OnReceiveData.
        _tempJsonG = MHJsonParser.Instance.Parse(logData.ToString()) as JsonObjectCollection;

        // Removing index 6 three times drops gamescore, gameplaytime and data, because each
        // removal shifts the next item down. The six identifying fields remain, and counting is
        // appended after them.
        logData.RemoveAt(6);
        logData.RemoveAt(6);
        logData.RemoveAt(6);

        logData.Add(new JsonNumericValue("counting", counting));

        GPHttp.WriteCountingData(logData.ToString());
        _tempJsonC = MHJsonParser.Instance.Parse(logData.ToString()) as JsonObjectCollection;

        logData.Clear();
    }

    public void SaveLocalData()
    {
        // Uses FILE2 as set by ReadLocalData. The directory is created if missing, and jGameObject
        // must be non-null.
        string filePath = $"{PATH2}{FILE2}";

        if (!Directory.Exists(PATH2))
        {
            Directory.CreateDirectory(PATH2);
        }
        // Json data
        GPHttp.SetGameInformation(jGameObject.ToString(), filePath);

    }

    public void ReadLocalData(string n)
    {

        // The name is set before the directory check, so a later SaveLocalData writes to this name
        // even when nothing was loaded.
        FILE2 = $"\\{n}{FILE2}";
        string filePath = $"{PATH2}{FILE2}";
        if (!Directory.Exists(PATH2))
        {
            return;
        }
        if (File.Exists(filePath))
        {
            jGameObject = MHJsonParser.Instance.Parse(GPHttp.GetGameInformation(filePath));
            JsonObjectCollection jOCollection = jGameObject as JsonObjectCollection;
            // Both arrays are taken from the loaded root, so new failures append to the existing
            // backlog.
            jGameArray = jOCollection["gd"] as JsonArrayCollection;
            jCalArray = jOCollection["ca"] as JsonArrayCollection;
        }
    }

    public IEnumerator LoopSendLocalData()
    {
        yield break;
    }


    private bool _bIsBackgroundSend1 = false;
    private bool _bIsBackgroundSend2 = false;

    private bool _bIsSend1 = false;
    private bool _bIsSend2 = false;

}
