using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // HttpHandler's Windows paths are plain file names here: these tests set the process's current directory to a
    // temporary folder, so they run alone.
    [CollectionDefinition("HttpHandler", DisableParallelization = true)]
    public class HttpHandlerCollection { }

    /// <summary>The launcher's play count and play reports, on HttpHandler itself (the path runs on Windows under the launcher only).</summary>
    [Collection("HttpHandler")]
    public sealed class HttpHandlerTests : IDisposable
    {
        private const string CountFile = @"C:\GunPower\GunPower\Launcher\Output\69302b7568.qsx";
        private const string StoreFile = @"C:\GunPower\GunPower\Launcher\Output\Captsq\6emag.gvj";
        private readonly string oldDir = Directory.GetCurrentDirectory();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        public HttpHandlerTests()
        {
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText(CountFile, "{\"playCount\":1,\"pcbNO\":\"PCB7\",\"user\":\"kim\",\"serial\":\"SN1\",\"gpcIndex\":41}");
        }

        // a handler of its own, made as Singleton<HttpHandler> makes it
        private static HttpHandler NewHandler() => new GameObject("HttpHandler").AddComponent<HttpHandler>();

        [Fact]
        public void WriteCountTakesOnePlayUntilTheCountIsUsedUp()
        {
            HttpHandler http = NewHandler();
            http.ReadCount();
            Assert.Equal(1, http.playCount);
            http.WriteCount(1);
            Assert.Equal((0, 42), (http.playCount, http.gpcIndex));
            http.WriteCount(1);
            Assert.Equal(-1, http.playCount); // below 0: the main scripts go to END

            JsonElement file = JsonDocument.Parse(File.ReadAllText(CountFile)).RootElement;
            Assert.Equal((-1, 43, "PCB7"), (file.GetProperty("playCount").GetInt32(), file.GetProperty("gpcIndex").GetInt32(), file.GetProperty("pcbNO").GetString()));
        }

        [Fact]
        public void AReportAnsweredWithErrIsStoredAndReadBack()
        {
            // the second start reads the first report back (ReadLocalData) and adds its own
            for (int n = 1; n <= 2; n++)
            {
                HttpHandler http = NewHandler();
                http.ReadCount();
                http.ReadLocalData("6emag");
                http.WriteCount(1);
                var data = new BetterList<float[]>();
                data.Insert(0, new float[] { 1, 5, 2, 3, 1, 25, 4000, 4000, 2 });
                http.SendDataServer("game6", 25, 4000, 1, data);

                JsonElement store = WaitForStore(n);
                JsonElement gd = store.GetProperty("gd")[n - 1], ca = store.GetProperty("ca")[n - 1];
                Assert.Equal(("game6", "kim", "PCB7", 41 + n, 25, 4000), (gd.GetProperty("gametype").GetString(), gd.GetProperty("user").GetString(),
                    gd.GetProperty("pcb").GetString(), gd.GetProperty("index").GetInt32(), gd.GetProperty("gamescore").GetInt32(), gd.GetProperty("gameplaytime").GetInt32()));
                Assert.Equal(9, gd.GetProperty("data")[0].GetArrayLength());
                Assert.Equal((1, 41 + n, false), (ca.GetProperty("counting").GetInt32(), ca.GetProperty("index").GetInt32(), ca.TryGetProperty("data", out _)));
            }
        }

        // The local store once both replies ("err", on another thread) have put the n-th report under "gd" and "ca".
        private static JsonElement WaitForStore(int n)
        {
            for (var clock = Stopwatch.StartNew(); clock.Elapsed < TimeSpan.FromSeconds(10); Thread.Sleep(20))
            {
                try
                {
                    JsonElement store = JsonDocument.Parse(File.ReadAllText(StoreFile)).RootElement;
                    if (store.TryGetProperty("gd", out JsonElement gd) && store.TryGetProperty("ca", out JsonElement ca)
                        && gd.GetArrayLength() == n && ca.GetArrayLength() == n)
                    {
                        return store;
                    }
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    // not written yet, or being written
                }
            }
            throw new TimeoutException($"{StoreFile} holds no report {n} under gd and ca");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
