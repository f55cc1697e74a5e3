/*
 * Creates Output under the writable folder, keeps its full path in AppManager.OutputPath, and logs
 * a timestamped start line.
 */
using System;

// 로그 파일: Output/log 에 남긴다 (MHUtils.LogToFile).
public static class MHLogManager
{
    public static void LoadLog()
    {
        MHFileManager.CreateDirectory("Output");
        AppManager.OutputPath = MHFileManager.PathForDocumentsFile("Output");
        MHUtils.LogToFile(string.Format("{0:yyyy-MM-dd HH:mm:ss} start", DateTime.Now), "log");
    }
}
