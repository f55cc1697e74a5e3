/*
 * Holds shot statistics as static fields shared across the whole process, so any script can read
 * and write them without an instance. Per-round counters and running totals are kept apart, and
 * each of the two reset methods clears one group.
 */
using UnityEngine;

using System;
using Newtonsoft.Json;

using GPHttpUtil;
public class Game07DataPlayer
{
	public static float fBulletCount 			= 0f;
	public static float fHitBullet  			= 0f;
	public static float fMissBullet 			= 0f;
	public static float fMouseBulletCount   	= 0f;

    public static bool bIsHit=false;
    public static float fTotalTime              = 0.0f;
    public static float fLevel                  = 0.0f;

    public static float fTotalBulletCount       = 0f;
    public static float fTotalHitBullet         = 0f;
    public static float fTotalMissBullet        = 0f;

    public static DateTime tStartTime;
    public static DateTime tTimeOfShoot;
    public static DateTime tLastShootTime;
    public static float fShootTimeInterval = 0;
    public static int nBestShootNum = 1;
    public static float fBestTimeInterval = 0;

    //총알과 데이터들 초기화
	public static void ResetNowData()
	{
        fBulletCount    = 0f;
        fHitBullet      = 0f;
        fMissBullet     = 0f;
        fMouseBulletCount = 0.0f;
	}
	
    /// <summary>
    /// Clears the running totals plus level and total time. The per-round counters, shot timestamps
    /// and best-interval fields keep their values.
    /// </summary>
    public static void ResetTotalData()
    {
        fTotalBulletCount = 0.0f;
        fTotalHitBullet = 0.0f;
        fTotalMissBullet = 0.0f;
        fLevel = 0.0f;
        fTotalTime = 0.0f;
    }
	
}
