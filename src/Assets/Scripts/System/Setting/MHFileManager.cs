using System;
using System.IO;
using System.Net.Json;
using System.Text;
using UnityEngine;

// Files of the game: the shipped data (read only) and one writable base folder for what the game saves.
public static class MHFileManager
{
    // The shipped data folder (Unity's StreamingAssets): config, setting_game103, setting_game4, ...
    public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    // The one writable base folder (Output/ and the saved config live under it); tests point it at a temporary folder.
    public static string DocumentsPath { get; set; } = DefaultDocumentsPath();

    // Stays false here (no file is made for the Android full-screen check).
    public static bool CreateFile { get; } = false;

    private static string DefaultDocumentsPath()
    {
        string dir = Environment.GetEnvironmentVariable("PROGRAM_DATA_DIR");

        if (string.IsNullOrEmpty(dir))
        {
            return Directory.GetCurrentDirectory();
        }

        return dir;
    }

    // The config saved by Config.Save if there is one, else the shipped config.
    public static JsonObject ReadConfig()
    {
        return ReadSavedOrShipped("config", "config");
    }

    // A saved Output/<name> (Setting.Save) if there is one, else the shipped default.
    public static JsonObject ReadGameConfig(string name)
    {
        return ReadSavedOrShipped(Path.Combine("Output", name), name);
    }

    // The sensor config named by the config's "warningtype": a saved Output/<name> first, else the shipped one.
    public static JsonObject ReadSensorConfig(string name)
    {
        return ReadSavedOrShipped(Path.Combine("Output", name), name);
    }

    public static void Write(string relativePath, JsonObject json)
    {
        string path = PathForDocumentsFile(relativePath);
        string dir = Path.GetDirectoryName(path);

        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }

        File.WriteAllText(path, json.ToString());
    }

    public static string PathForDocumentsFile(string relativePath)
    {
        return Path.Combine(DocumentsPath, relativePath);
    }

    public static void CreateDirectory(string relativePath)
    {
        Directory.CreateDirectory(PathForDocumentsFile(relativePath));
    }

    // dir is taken under the writable folder (null: the folder itself); the folder is made if missing.
    public static void WriteFile(string dir, string name, string text, FileMode mode)
    {
        string folder = Path.Combine(DocumentsPath, dir ?? "");
        Directory.CreateDirectory(folder);

        using (FileStream stream = new FileStream(Path.Combine(folder, name), mode, FileAccess.Write))
        using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
        {
            writer.Write(text);
        }
    }

    // Is a process of that name running (the name without ".exe"; case is ignored: Windows and Linux show it differently).
    public static bool ProcessCheck(string name)
    {
        foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
        {
            using (process)
            {
                if (string.Equals(process.ProcessName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static JsonObject ReadSavedOrShipped(string savedPath, string shippedName)
    {
        string path = PathForDocumentsFile(savedPath);

        if (!File.Exists(path))
        {
            path = Path.Combine(StreamingAssetsPath, shippedName);
        }

        if (!File.Exists(path))
        {
            Debug.LogError($"{path} not found");
            return null;
        }

        return SingletonA<MHJsonParser>.Instance.Parse(File.ReadAllText(path));
    }
}
