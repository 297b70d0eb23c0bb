/*
 * Read-only pair of a client state and an error code, returned by the pipe client's connection
 * attempts.
 */
using WelraVia.Objects;

namespace WelraVia
{
    public class ConnectionStatus
    {
        public readonly ClientState State;
        public readonly ErrorCode ErrorCode;
        
        public ConnectionStatus(ClientState clientState, ErrorCode errorCode)
        {
            State = clientState;
            ErrorCode = errorCode;
        }
    }
}
