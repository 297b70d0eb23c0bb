/*
 * Connects to the local named pipe and runs a fixed handshake. It writes the client id and expects
 * the text Success back, writes the client version and expects Success again, then sends a health
 * check. After that, Send writes one encrypted JSON request and waits for one reply, and replies
 * are matched to requests only by order. State tracks the lifecycle, and Dispose resets it to
 * NotConnected after an exception in the handshake or in a request.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraVia.Objects;

namespace WelraVia
{
    public class VelririxPipeClient : IDisposable
    {
        private readonly string _clientId;
        public readonly string _clientVersion;
        private readonly IEncrypter _encrypter;
        private NamedPipeClientStream _pipeClient;
        private StringStream _stream;
        private CancellationTokenSource _cancellationTokenSource;

        public VelririxPipeClient(string clientId, string clientVersion)
        {
            if (string.IsNullOrWhiteSpace(clientId))
            {
                throw new ArgumentNullException(nameof(clientId), "Can't be null or empty");
            }

            _clientId = clientId;
            _clientVersion = clientVersion;
            // The server builds its Encrypt from the same key, so each end can decrypt the other's
            // messages.
            _encrypter = new Encrypt(PipeCredential.EncryptionKey);
        }

        public event Action<string> OnStatusChanged;
        public ClientState State { get; set; } = ClientState.NotConnected;

        public async Task<ConnectionStatus> Connect()
        {
            // Disconnected blocks reconnecting: Connect returns an error without touching the
            // pipe.
            if (ClientState.Disconnected == State)
            {
                return new ConnectionStatus(State, ErrorCode.NotConnected);
            }

            // An existing connection is reused only if a health check round trip succeeds;
            // otherwise a new connection replaces it.
            if (ClientState.Connected == State && await CheckConnection())
            {
                return new ConnectionStatus(State, ErrorCode.None);
            }

            State = ClientState.Connecting;

            return await ConnectToServer();
        }

        private async Task<ConnectionStatus> ConnectToServer()
        {
            // Default for exceptions that carry no specific code, such as ConnectAsync cancelled
            // by Disconnect.
            var result = new ConnectionStatus(ClientState.NotConnected, ErrorCode.UnKnown);
            try
            {
                // A pipe left from an earlier connection is released before it is replaced.
                _pipeClient?.Dispose();
                _stream?.Dispose();
                // A fresh token source is created for each attempt, since the old one may already
                // be cancelled.
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = new CancellationTokenSource();
                _pipeClient = new NamedPipeClientStream(".", PipeCredential.PipeName, PipeDirection.InOut,
                    PipeOptions.Asynchronous);
                _stream = new StringStream(_pipeClient, _encrypter, _cancellationTokenSource.Token);

                OnStatusChanged?.Invoke(ClientState.Connecting.ToString());
                await _pipeClient.ConnectAsync(_cancellationTokenSource.Token);
                // Message mode is set only where StringStream frames replies by the pipe's message
                // flag; elsewhere framing relies on the trailing null character.
                if (StringStream.IsMessageModeSupported) _pipeClient.ReadMode = PipeTransmissionMode.Message;
                await _stream.WriteStringAsync(_clientId);

                // The server answers each handshake step with the plain text name of a
                // ResponseStatus value, and the reply is compared here exactly.
                string connectionStatus = await _stream.ReadStringAsync();
                if (!ResponseStatus.Success.ToString().Equals(connectionStatus))
                {
                    // Set before throwing so the catch returns this specific code instead of
                    // UnKnown.
                    result = new ConnectionStatus(ClientState.NotConnected, ErrorCode.UnAuthorizedClient);
                    throw new Exception("Connection denied by server");
                }

                await _stream.WriteStringAsync(_clientVersion);
                connectionStatus = await _stream.ReadStringAsync();
                if (!ResponseStatus.Success.ToString().Equals(connectionStatus))
                {
                    result = new ConnectionStatus(ClientState.NotConnected, ErrorCode.InCompatibleVelririxApp);
                    throw new Exception("Connection denied by server : Incompatible versions");
                }

                //If connection successful check connection
                bool healthCheckStatus = await CheckConnection();

                // If the handshake passed but the health check failed, the pipe stays open and the
                // state is ServerNotRunning.
                State = healthCheckStatus ? ClientState.Connected : ClientState.ServerNotRunning;
                OnStatusChanged?.Invoke(State.ToString());
                result = new ConnectionStatus(State, healthCheckStatus ? ErrorCode.None : ErrorCode.VelririxServiceNotRunning);
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation from Disconnect, ends here. Dispose closes
                // the pipe and sets NotConnected, so a client refused for its version ends as
                // (NotConnected, InCompatibleVelririxApp).
                OnStatusChanged?.Invoke("Problem in connecting to server" + ex.Message);
                //Cleanup if connection failed
                Dispose();
            }

            return result;
        }

        public async Task<Response> Send(RequestType request, JObject jObject)
        {
            //If not connected
            if (_pipeClient?.IsConnected != true)
            {
                // Does not throw when disconnected; callers get an error Response with
                // NotConnected.
                return new Response {Status = ResponseStatus.Error, ErrorCode = ErrorCode.NotConnected};
            }

            return await SendToVelririx(request, jObject);
        }

        private async Task<Response> SendToVelririx(RequestType request, JObject jObject)
        {
            try
            {
                // The request name and payload travel together. Data is JSON null for the health
                // check, which the server answers before reading Data.
                string jsonString = JsonConvert.SerializeObject(new JObject
                {
                    ["Request"] = request.ToString(),
                    ["Data"] = jObject
                });

                //Send Over IPC
                await _stream.WriteStringAsync(jsonString);

                //Receive from IPC
                string recReply = await _stream.ReadStringAsync();

                return JsonConvert.DeserializeObject<Response>(recReply);
            }
            catch (Exception ex)
            {
                // Read before Dispose releases the pipe. An exception on a still connected pipe
                // reports ErrorCode None, and one on a dead pipe reports PipeClientDied.
                bool clientConnected = _pipeClient.IsConnected;
                Dispose();
                return new Response
                {
                    Status = ResponseStatus.Error,
                    ErrorCode = clientConnected ? ErrorCode.None : ErrorCode.PipeClientDied,
                    Message = ex.Message
                };
            }
        }

        public async Task<bool> CheckConnection()
        {
            //Check if pipe available
            if (_pipeClient?.IsConnected != true)
            {
                return false;
            }

            //If Velririx app connected
            var response = await SendToVelririx(RequestType.HealthCheck, null);

            return ResponseStatus.Success == response.Status;
        }

        public void Disconnect()
        {
            // NotConnected does nothing. Connecting cancels the token so the pending connect or
            // read throws and ConnectToServer cleans up. Disconnected falls to the default and
            // throws.
            switch (State)
            {
                case ClientState.NotConnected:
                    break;
                case ClientState.Connecting:
                    _cancellationTokenSource.Cancel();
                    break;
                case ClientState.Connected:
                case ClientState.ServerNotRunning:
                    Dispose();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Dispose()
        {
            // After one Dispose, State is NotConnected, so later calls return here without raising
            // OnStatusChanged again.
            if (ClientState.NotConnected == State)
            {
                return;
            }

            _pipeClient?.Dispose();
            _stream?.Dispose();
            _cancellationTokenSource?.Dispose();
            State = ClientState.NotConnected;
            OnStatusChanged?.Invoke(ClientState.NotConnected.ToString());
        }
    }
}
