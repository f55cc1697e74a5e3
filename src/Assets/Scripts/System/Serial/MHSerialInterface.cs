using UnityEngine;

// 센서 보드 시리얼 포트 (임시: 포트를 열지 않는다)
public class MHSerialInterface : Singleton<MHSerialInterface>
{
    public delegate void OnCallbackTouch(float x, float y);
    public delegate void OnCallbackKeypad(string keys);

    private OnCallbackTouch m_callbackTouchEnded;
    private OnCallbackKeypad m_callbackKeypadBegan;

    public void StartA()
    {
    }

    public void Release()
    {
    }

    public void SetCallbackTouchEnded(OnCallbackTouch callback)
    {
        m_callbackTouchEnded = callback;
    }

    public void SetCallbackKeypadBegan(OnCallbackKeypad callback)
    {
        m_callbackKeypadBegan = callback;
    }

    public void SendData(int port, string data)
    {
    }
}
