using System;
using UnityEngine;

public class GameDataPlayer
{
    internal static String strName = "GUEST";
    internal static Boolean bIsPlay = true;

    public static Single fBulletCount;
    public static Single fHitBullet;
    public static Single fMissBullet;
    public static Single fMouseBulletCount;
    public static Boolean bIsHit;

    // 게임 시작전 설정 값
    public static Single fTotalTime;

    //  게임플레이 중에 저장 .. 
    public static Single fLevel;
    public static Single fTotalBulletCount;
    public static Single fTotalHitBullet;
    public static Single fTotalMissBullet;

    public static int nBestShootNum = 1;
    public static DateTime tTimeOfShoot;
    public static DateTime tLastShootTime;
    public static Single fShootTimeInterval;
    public static Single fBestTimeInterval;
    public static int nComboHit;

    public static void ResetNowData()
    {
        fBulletCount = 0.0F;
        fHitBullet = 0.0F;
        fMissBullet = 0.0F;
        fMouseBulletCount = 0.0F;
    }

    public static void ResetTotalData()
    {
        fTotalBulletCount = 0.0F;
        fTotalHitBullet = 0.0F;
        fTotalMissBullet = 0.0F;
        fLevel = 0;
        fTotalTime = 0;
        bIsFail = false;
    }

    internal static Boolean bIsFail;
}
