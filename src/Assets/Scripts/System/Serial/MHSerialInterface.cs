using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Json;
using System.Threading;
using UnityEngine;

// 센서 보드 시리얼 포트: config의 "port"에 적힌 포트들을 열고 (설정은 SSerial), 줄을 백그라운드 스레드에서 읽어
// 메인 스레드(Update)에서 게임에 넘긴다. 줄 형식 (README "The sensor board"):
//   shot C1 C2 C3 C4   네 센서의 카운트 → FMath.MathFour → 터치 콜백 {x, -y}
//   key KEYS           키패드 (U, D, L, R, S, M, SM, UD, LR) → 키패드 콜백
// 포트를 하나도 열 수 없으면 (보드 없음) 아무 말 없이 마우스와 키보드로만 동작한다.
public class MHSerialInterface : Singleton<MHSerialInterface>
{
    public delegate void OnCallbackTouch(float x, float y);
    public delegate void OnCallbackKeypad(string keys);

    private OnCallbackTouch m_callbackTouchEnded;
    private OnCallbackKeypad m_callbackKeypadBegan;

    // 포트 번호 = config "port"의 순서 (SendData의 port)
    private List<SSerial> m_listSerial = new List<SSerial>();
    // 읽은 줄: 백그라운드 스레드가 넣고 Update가 꺼낸다
    private Queue<string> m_queueLine = new Queue<string>();

    public void StartA()
    {
        Release();

        JsonObject config = SingletonA<Config>.Instance.m_json;
        JsonObject ports = SingletonA<MHJsonParser>.Instance.GetJsonObject(config, "port");

        for (int i = 0; SingletonA<MHJsonParser>.Instance.GetArrayValue(ports, i) != null; i++)
        {
            SSerial serial = new SSerial();
            serial.nId = i;
            serial.strPortName = SingletonA<MHJsonParser>.Instance.GetArrayValue(ports, i);
            m_listSerial.Add(serial);

            try
            {
                serial.baudRate = SingletonA<Config>.Instance.GetValueInt("baudrate");
                serial.parity = (Parity)Enum.Parse(typeof(Parity), SingletonA<Config>.Instance.GetValueString("parity"), true);
                serial.dataBits = SingletonA<Config>.Instance.GetValueInt("databits");
                serial.stopBits = (StopBits)Enum.Parse(typeof(StopBits), SingletonA<Config>.Instance.GetValueString("stopbits"), true);

                serial.serialPort = new SerialPort(serial.strPortName, serial.baudRate, serial.parity, serial.dataBits, serial.stopBits);
                serial.serialPort.NewLine = "\n";
                serial.serialPort.WriteTimeout = 1000;
                serial.serialPort.Open();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException ||
                                      e is InvalidOperationException || e is PlatformNotSupportedException)
            {
                // 보드 없음: 이 포트는 쓰지 않는다
                if (serial.serialPort != null)
                {
                    serial.serialPort.Dispose();
                }
                serial.serialPort = null;
                continue;
            }

            SerialPort serialPort = serial.serialPort;
            Thread thread = new Thread(() => ReadLines(serial, serialPort));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    // 백그라운드 스레드: 포트가 닫힐 때까지 한 줄씩 읽어 큐에 넣는다
    private void ReadLines(SSerial serial, SerialPort serialPort)
    {
        try
        {
            while (!serial.bClosing)
            {
                string line = serialPort.ReadLine();

                lock (m_queueLine)
                {
                    m_queueLine.Enqueue(line);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException ||
                                  e is OperationCanceledException)
        {
            if (!serial.bClosing)
            {
                Debug.LogError(string.Format("{0} closed: {1}", serial.strPortName, e.Message));
            }
        }
    }

    void Update()
    {
        while (true)
        {
            string line;

            lock (m_queueLine)
            {
                if (m_queueLine.Count == 0)
                {
                    break;
                }
                line = m_queueLine.Dequeue();
            }

            OnReadLine(line);
        }
    }

    // 한 줄을 게임에 넘긴다; 형식에 맞지 않는 줄은 버린다
    private void OnReadLine(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);

        if (words.Length == 5 && words[0].Equals("shot"))
        {
            double[] counts = new double[4];

            for (int i = 0; i < counts.Length; i++)
            {
                if (!double.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out counts[i]))
                {
                    return;
                }
            }

            double[] xy = SingletonA<FMath>.Instance.MathFour(counts);

            if (m_callbackTouchEnded != null)
            {
                m_callbackTouchEnded((float)xy[0], (float)xy[1]);
            }
        }
        else if (words.Length == 2 && words[0].Equals("key"))
        {
            if (m_callbackKeypadBegan != null)
            {
                m_callbackKeypadBegan(words[1]);
            }
        }
    }

    public void Release()
    {
        foreach (SSerial serial in m_listSerial)
        {
            serial.bClosing = true;

            if (serial.serialPort != null)
            {
                serial.serialPort.Close();
                serial.serialPort = null;
            }
        }
        m_listSerial.Clear();
    }

    public void SetCallbackTouchEnded(OnCallbackTouch callback)
    {
        m_callbackTouchEnded = callback;
    }

    public void SetCallbackKeypadBegan(OnCallbackKeypad callback)
    {
        m_callbackKeypadBegan = callback;
    }

    // port: config "port"의 번호; 열려 있지 않으면 보내지 않는다
    public void SendData(int port, string data)
    {
        if (port < 0 || port >= m_listSerial.Count || m_listSerial[port].serialPort == null)
        {
            return;
        }

        try
        {
            m_listSerial[port].serialPort.Write(data);
        }
        catch (Exception e) when (e is IOException || e is TimeoutException || e is InvalidOperationException)
        {
            Debug.LogError(string.Format("{0}: {1}", m_listSerial[port].strPortName, e.Message));
        }
    }
}
