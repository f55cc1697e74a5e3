/*
 * Static holders for paths and the main camera, plus Quit, which releases the serial link for the
 * platform (NativeInternaluart on Android, MHSerialInterface elsewhere) and then exits the
 * application.
 */
using System;
using UnityEngine;


public class AppManager
{
    public static String streamingAssetsPath;
    public static String GamePath;
    public static String OutputPath;

    public static Camera CameraMain;

    public static void Quit()
    {
        if (Application.platform == RuntimePlatform.Android)
            Singleton<NativeInternaluart>.Instance.AppQuit();
        else
            Singleton<MHSerialInterface>.Instance.Release();

        Application.Quit();
    }
}
