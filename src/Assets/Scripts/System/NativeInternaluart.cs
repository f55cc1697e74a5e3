/*
 * Forwards quit, full-screen and write calls to one InternalUartPlugin, made on first use by the
 * Plugin property; AppQuit closes it before quitting the application.
 */
using UnityEngine;

// 안드로이드 UART 플러그인 래퍼 (안드로이드에서만 호출된다).
public class NativeInternaluart : Singleton<NativeInternaluart>
{
    private InternalUartPlugin m_plugin;

    private InternalUartPlugin Plugin
    {
        get
        {
            if (m_plugin == null)
            {
                m_plugin = new InternalUartPlugin();
            }
            return m_plugin;
        }
    }

    public void AppQuit()
    {
        Plugin.Close();
        Application.Quit();
    }

    public void FullScreenCheck()
    {
        Plugin.FullScreen();
    }

    public void SendData(string data)
    {
        Plugin.Write(data);
    }
}
