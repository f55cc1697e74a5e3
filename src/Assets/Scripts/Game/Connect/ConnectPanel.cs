/*
 * Shows or hides a disconnect overlay and spins a loading indicator inside it, driven by the
 * public IsHide flag. StartA must run first, because it looks up both images that the other
 * methods use. In the Windows editor it hides the overlay at once. Elsewhere it starts one
 * coroutine that waits for IsHide to become true before hiding the overlay, and another that
 * rotates the indicator until then. DisconnectChecked waits the opposite way and shows the overlay
 * again once IsHide turns false.
 */
using System;
using System.Collections;
using System.IO.Ports;
using UnityEngine;
using UnityEngine.UI;

public class ConnectPanel : Singleton<ConnectPanel>
{
    private GameObject m_disconnectImage;
    private GameObject m_loadingProgressImage;
    /// <summary>
    /// Degrees per second about the z axis; it is scaled by Time.deltaTime, so -600 at 60 fps turns
    /// the indicator 10 degrees per frame.
    /// </summary>
    public float fSpeed = -600;
    public  bool IsHide;

    IEnumerator enumerator_connect;
    IEnumerator enumerator_disconnect;
    IEnumerator coLoadingProgress;

    public void StartA()
    {
        m_disconnectImage = GameObject.Find("UI Disconnect Image");
        m_loadingProgressImage = m_disconnectImage.transform.Find("Loding Progress Image").gameObject;

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            ConnectSerialPort();

        }
        else
        {
            // Any earlier run is stopped first, so that calling StartA again leaves only one
            // waiter and one spinner running.
            if (enumerator_connect != null)
            {
                StopCoroutine(enumerator_connect);
            }
            enumerator_connect = ConnectChecked();
            StartCoroutine(enumerator_connect);
            if (coLoadingProgress != null)
            {
                StopCoroutine(coLoadingProgress);
            }
            coLoadingProgress = CoLoadingProgress();
            StartCoroutine(coLoadingProgress);
        }

        LockCursor(true);
    }

    public void LockCursor(bool _lock)
    {
    }

    IEnumerator ConnectChecked()
    {
        // The first yield defers the check by one frame.
        yield return null;

        while (!IsHide)
        {
            yield return null;
        }

        if (IsHide)
        {
            ConnectSerialPort();
        }

    }
    IEnumerator DisconnectChecked()
    {
        yield return null;

        while (IsHide)
        {
            yield return null;
        }

        if (!IsHide)
        {
            DisconnectSerialPort();
        }
    }

    public void ConnectSerialPort()
    {
        if (m_disconnectImage.activeSelf)
            m_disconnectImage.SetActive(false);

        // Stopping the spinner here freezes the indicator wherever it last was.
        if (coLoadingProgress != null)
        {
            StopCoroutine(coLoadingProgress);
        }

        m_loadingProgressImage.transform.Rotate(0, 0, 0);
    }
    public void DisconnectSerialPort()
    {
        if (m_disconnectImage.activeSelf == false)
            m_disconnectImage.SetActive(true);
    }
    IEnumerator CoLoadingProgress()
    {
        yield return null;

        // The loop exits on the first frame on which IsHide is true.
        while (!IsHide)
        {
            m_loadingProgressImage.transform.Rotate(0, 0, fSpeed * Time.deltaTime);

            yield return null;
        }
    }
}
