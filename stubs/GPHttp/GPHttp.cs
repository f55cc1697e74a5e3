// Stand-in for the maker's game-server client GPHttpUtil.GPHttp (HttpHandler's only outside dependency).
// There is no game server here: the information files are read and written for real, and every server call
// answers as an unreachable server would, with an "err" reply that arrives after the call has returned.
using System.IO;
using System.Threading.Tasks;

namespace GPHttpUtil
{
    public class GPHttp
    {
        public delegate void OnCallbackReadEnded(int index, string data);

        private OnCallbackReadEnded callback;

        public void SetCallbackReadEnded(OnCallbackReadEnded onReadEnded) => callback = onReadEnded;

        public string GetGameInformation(string path) => File.Exists(path) ? File.ReadAllText(path) : null;

        public void SetGameInformation(string json, string path) => File.WriteAllText(path, json);

        public void UpdateDevice(string json) => Unreachable(0);

        public void WriteCountingData(string json) => Unreachable(1);

        public void WriteGameData(string json) => Unreachable(2);

        // The reply comes on another thread a while after the call has returned (HttpHandler keeps the sent record
        // only after the call); replies are handed over one at a time, as they share HttpHandler's local store.
        private readonly object replyLock = new object();

        private void Unreachable(int index)
        {
            OnCallbackReadEnded cb = callback;
            Task.Delay(100).ContinueWith(_ =>
            {
                lock (replyLock)
                {
                    cb?.Invoke(index, "err: server unreachable");
                }
            });
        }
    }
}
