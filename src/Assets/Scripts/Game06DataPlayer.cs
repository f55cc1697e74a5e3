using System;
using UnityEngine;

public class Game06DataPlayer
{
    // 하나의 문제 해결
    public static float fBulletCount; // 현재 글자에 쓴 개수
    public static float fHitBullet; // 현재 글자에 해당 하는 개수의 적중량
    public static float fMissBullet; // 현재 글자에 해당 하는 개수의 빗나간 량
    public static float fMouseBulletCount; // 현재 글자에 해당하는 마우스 조준 횟수
    public static bool bIsHit;
    
    // 전체 결과
    public static float fTotalTime;
    public static float fLevel;
    // 문제 해결 후 적중 수, 빗나간 수
    // fTotalBulletCount = fHitBullet + fMissBullet
    public static float fTotalBulletCount;
    public static float fTotalHitBullet;
    public static float fTotalMissBullet;

    // 쏘는 주기 계산
    public static DateTime tTimeOfShoot; // 처음 쏜 시간
    public static DateTime tLastShootTime; // 최종 쏜 시간    
    public static float fShootTimeInterval; // 중간 흐른 시간
    public static float fBestTimeInterval; // 최상의 한글자 쓴 시간
    public static int nBestShootNum = 1;

    public static void ResetNowData()
    {
        fBulletCount = 0;
        fHitBullet = 0;
        fMissBullet = 0;
        fMouseBulletCount = 0;
    }

    public static void ResetTotalData()
    {
        fTotalBulletCount = 0;
        fTotalHitBullet = 0;
        fTotalMissBullet = 0;
        fLevel = 0;
        fTotalTime = 0;
    }
}
