using System;

public class Game04DataPlayer
{
	public static float fBulletCount = 0; //이번 Now 발수
    public static float fHitBullet = 0;
	public static float fMissBullet = 0;
	public static float fMouseBulletCount = 0;

	public static bool bIsHit = false;
	public static float fTotalTime = 0;
	public static float fLevel = 0;
	public static int nBestShootNum = 1;
	//total
	public static float fTotalBulletCount = 0; //2025 Total 발수
	public static float fTotalHitBullet = 0;
	public static float fTotalMissBullet = 0;

	//shootTime
	public static DateTime tTimeOfShoot; //시작 시간
	public static DateTime tLastShootTime; //마지막 맞춘 시간
	public static float fShootTimeInterval; //마지막 맞추고 지난 시간
	public static float fBestTimeInterval; //최고 맞추고 지난 시간

	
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
