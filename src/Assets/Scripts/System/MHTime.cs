/*
 * Keeps its own clock as the sum of Time.deltaTime over its Updates; CountSet marks a start and an
 * end on that clock, and Count and GetStopWatchElapsed measure from Now(). While counting, Now()
 * is the live clock; after StopCount it is the clock at the stop, so remaining and elapsed time
 * both freeze until the next CountSet.
 */
using System;
using UnityEngine;

// 카운트다운과 스톱워치: 엔진의 시간(Time.deltaTime)으로 흐른다.
public class MHTime : Singleton<MHTime>
{
    public enum ECountType
    {
        Up = 0
    }

    private double m_dClock;
    private double m_dStart;
    private double m_dEnd;
    private double m_dStop;
    private bool m_bIsCount;

    public void StartA()
    {
        m_bIsCount = false;
    }

    private void Update()
    {
        m_dClock += Time.deltaTime;
    }

    // 카운트다운 시작 (스톱워치도 함께 시작)
    public void CountSet(int days, int hours, int minutes, int seconds = 0)
    {
        m_dStart = m_dClock;
        m_dEnd = m_dClock + new TimeSpan(days, hours, minutes, seconds).TotalSeconds;
        m_bIsCount = true;
    }

    // 카운트다운과 스톱워치를 멈춘다 (남은 시간은 그대로)
    public void StopCount()
    {
        if (m_bIsCount)
        {
            m_dStop = m_dClock;
        }
        m_bIsCount = false;
    }

    private double Now()
    {
        return m_bIsCount ? m_dClock : m_dStop;
    }

    // 남은 시간이 있으면 true
    public bool Count(ECountType type)
    {
        TimeSpan t = new TimeSpan();
        return Count(ref t, type);
    }

    public bool Count(ref TimeSpan remaining, ECountType type)
    {
        double left = m_dEnd - Now();
        remaining = TimeSpan.FromSeconds(Math.Max(0, left));
        // A remainder of 1e-9 s or less counts as over, and a negative remainder is reported as
        // zero.
        return left > 1e-9;
    }

    // CountSet 이후 지난 시간 (ms)
    public float GetStopWatchElapsed()
    {
        return (float)Math.Round((Now() - m_dStart) * 1000);
    }

    // ms -> {시, 분, 초}
    public static int[] ChangeTimeArray(int milliseconds)
    {
        int seconds = milliseconds / 1000;
        return new int[] { seconds / 3600, seconds / 60 % 60, seconds % 60 };
    }

    // ms -> "분:초.1/100초"
    public static string DisplayTime(int value)
    {
        // Example: 83456 ms gives 01:23.45.
        return string.Format("{0:D2}:{1:D2}.{2:D2}", value / 60000, value / 1000 % 60, value % 1000 / 10);
    }
}
