/*
 * Connection states a pipe client can be in, from connecting to disconnected.
 */
namespace WelraVia
{
    public enum ClientState
    {
        Connecting,
        Connected,
        NotConnected,
        ServerNotRunning,
        Disconnected
    }
}
