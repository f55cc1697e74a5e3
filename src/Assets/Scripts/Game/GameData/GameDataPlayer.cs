/*
 * Holds the player's shot counters, running totals and fail flag as static fields shared across
 * the game. It offers two separate resets: one clears the current round's bullet counts, and the
 * other clears the totals, level, time and fail flag.
 */
using System;
using UnityEngine;

public class GameDataPlayer
{
    internal static String strName = "GUEST";
    internal static bool bIsPlay = true;

    public static float fBulletCount;
    public static float fHitBullet;
    public static float fMissBullet;
    public static float fMouseBulletCount;
    public static bool bIsHit;

    // 게임 시작전 설정 값
    public static float fTotalTime;

    //  게임플레이 중에 저장 .. 
    public static float fLevel;
    public static float fTotalBulletCount;
    public static float fTotalHitBullet;
    public static float fTotalMissBullet;

    public static int nBestShootNum = 1;
    public static DateTime tTimeOfShoot;
    public static DateTime tLastShootTime;
    public static float fShootTimeInterval;
    public static float fBestTimeInterval;
    public static int nComboHit;

    public static void ResetNowData()
    {
        fBulletCount = 0.0F;
        fHitBullet = 0.0F;
        fMissBullet = 0.0F;
        fMouseBulletCount = 0.0F;
    }

    /// <summary>
    /// Leaves the per-round counters untouched, so a full reset needs both this and ResetNowData.
    /// </summary>
    public static void ResetTotalData()
    {
        fTotalBulletCount = 0.0F;
        fTotalHitBullet = 0.0F;
        fTotalMissBullet = 0.0F;
        fLevel = 0;
        fTotalTime = 0;
        bIsFail = false;
    }

    internal static bool bIsFail;
}
