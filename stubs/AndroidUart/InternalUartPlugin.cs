// Stand-in for the Android UART plugin behind NativeInternaluart (a device driver on the arcade's Android board).
// There is no such board here: it opens nothing, and what is written to it is only logged.
using UnityEngine;

public class InternalUartPlugin
{
    public void Write(string data) => Debug.Log("uart: " + data.TrimEnd());
    public void FullScreen() { }
    public void Close() { }
}
