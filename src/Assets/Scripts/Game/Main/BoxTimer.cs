/*
 * Animates a small square marker in the BoxTimerText UI text while something runs, and shows a red
 * "UP" label when it stops. StartBoxTimer finds the text on first use and starts TimerRun, which
 * moves the marker to a new random slot every 0.1 s. StopBoxTimer stops that coroutine and starts
 * TimerEnd. When bUseUp is set, TimerEnd shows "UP" and waits until SetUpView(false) clears
 * bIsUpView before hiding the text; otherwise it hides the text at once.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class BoxTimer : Singleton<BoxTimer>
{
    private Text m_txTimer;
    private int m_nPreviousPosIndex;

    private IEnumerator m_ieTimer;

    private bool bIsUpView = false;
    private bool bUseUp = true;
    private bool bIsRunLock = false;

    /// <summary>
    /// Reads an RRGGBBAA string two hex digits per channel, so "FF000080" gives r 255, g 0, b 0 and
    /// a 128; a string shorter than eight characters throws from Substring.
    /// </summary>
    Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// A click-run start also sets the run lock and clears bUseUp, so the next stop hides the text
    /// without the UP label.
    /// </summary>
    public void StartBoxTimer(bool bIsClickRun = false)
    {
        bIsRunLock = bIsClickRun;
        if (bIsClickRun == true)
            bUseUp = false;
        // A fresh enumerator is stored so StopBoxTimer can stop this exact run.
        m_ieTimer = TimerRun();
        if (m_txTimer == null)
            m_txTimer = GameObject.Find("BoxTimerText").GetComponent(typeof(Text)) as Text;

        m_txTimer.gameObject.SetActive(true);
        StartCoroutine(m_ieTimer);  
    }
    public void SetRunLock(bool bIsRunLock)
    {
        this.bIsRunLock = bIsRunLock;
    }
    public bool GetRunLock()
    {
        return bIsRunLock;
    }

    public void StopBoxTimer()
    {
        // Needs an earlier StartBoxTimer so that m_ieTimer refers to the running coroutine.
        StopCoroutine(m_ieTimer);
        StartCoroutine(TimerEnd());
    }

    public bool IsUpView()
    {
        return bIsUpView;
    }

    public void SetUpView(bool bRun)
    {
        bIsUpView = bRun;
    }

    IEnumerator TimerRun()
    {
        // Set at the start of every run, so a later TimerEnd waits for SetUpView(false).
        bIsUpView = true;
        m_txTimer.color = HexToColor("D1D1D1FF");

        while (true)
        {
            int nRand = UnityEngine.Random.Range(0, 5);
            // It yields only when the slot changes, so a repeated random index is redrawn in the
            // same frame and each 0.1 s step moves the marker.
            if (m_nPreviousPosIndex != nRand)
            {
                m_nPreviousPosIndex = nRand;
                switch (nRand)
                {
                    case 0: m_txTimer.text = "■       "; break;
                    case 1: m_txTimer.text = "■"; break;
                    case 2: m_txTimer.text = "       ■"; break;
                    case 3: m_txTimer.text = "\r\n■       "; break;
                    case 4: m_txTimer.text = "\r\n■"; break;
                    case 5: m_txTimer.text = "\r\n       ■"; break;
                }

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    /// <summary>
    /// Turns the marker red while it runs; TimerRun sets grey only at its start, so the red stays
    /// until the next run.
    /// </summary>
    public void ChangeColor()
    {
        m_txTimer.color = HexToColor("DB1A1AFF");
    }

    IEnumerator TimerEnd()
    { 
        if (bUseUp == true)
        {
            m_txTimer.color = HexToColor("DB1A1AFF");
            m_txTimer.text = "UP";

            // Holds the red UP label on screen until SetUpView(false) is called, checking once per
            // frame.
            while (bIsUpView)
            {
                yield return null;
            }

            m_txTimer.gameObject.SetActive(false);
        }
        else
        {
            m_txTimer.gameObject.SetActive(false);
        }

    }
}
