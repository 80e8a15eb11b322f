// Stand-in for the WebSocket sample class (global) used by EchoTest: there is no network here, so connecting
// ends with an error, as when offline, and nothing is ever received.
using System;
using System.Collections;

public class WebSocket
{
    readonly Uri url;

    public string error { get; private set; }

    public WebSocket(Uri url)
    {
        this.url = url;
    }

    /// <summary>Yielded as a coroutine; ends at once with the error set.</summary>
    public IEnumerator Connect()
    {
        error = "Cannot connect to " + url + " (no network here)";
        yield break;
    }

    /// <summary>Not connected: nothing is sent.</summary>
    public void SendString(string message)
    {
    }

    /// <summary>Null: nothing arrives.</summary>
    public string RecvString()
    {
        return null;
    }

    public void Close()
    {
    }
}
