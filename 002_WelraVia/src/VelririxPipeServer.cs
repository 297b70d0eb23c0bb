/*
 * Serves one client on a server pipe that must already be connected when serving starts, since
 * every read checks IsConnected. It first authenticates the client by id and version, then loops
 * reading encrypted JSON requests and writing back a Response after each. Requests are routed by
 * their Request name and, for data requests, by the ObjectType inside Data, to handlers attached
 * through the internal events. The session ends when the token is cancelled or a read or write
 * fails. Disconnect then closes the pipe once and raises Disconnected with this instance's id.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraVia.Objects;

namespace WelraVia
{
    internal class VelririxPipeServer
    {
        /// <summary>
        /// The StringStream shares the caller's token source, so cancelling it through Stop also
        /// aborts a read or write in progress.
        /// </summary>
        public VelririxPipeServer(int serverInstanceId, NamedPipeServerStream serverStream,
            CancellationTokenSource cancellationTokenSource)
        {
            _serverInstanceId = serverInstanceId;
            _pipeServer = serverStream;
            _cancellationTokenSource = cancellationTokenSource;
            _stream = new StringStream(_pipeServer, new Encrypt(PipeCredential.EncryptionKey), cancellationTokenSource.Token);
        }


        private readonly int _serverInstanceId;
        public int ServerInstanceId => _serverInstanceId;

        /// <summary>
        /// Handlers return the Response sent to the client. With no handler attached the result is
        /// null, and with several attached the last one's value is used.
        /// </summary>
        internal event Func<RequestType, OutlookEvent, string, Response> OnEventReceive;
        internal event Func<RequestType, OutlookEmail, Response> OnEmailReceive;

        internal event Func<RequestType, OutlookExceptionData, Response> OnExceptionReceive;

        internal event Func<RequestType, NavigationData, Response> OnNavigationRequested;
        internal event Func<RequestType, DeepLinkData, Response> OnDeepLinkReceived;

        internal event Func<Response> GetSendButtonLabel;
        internal event Func<Response> GetVelririxOptionsLabels;

        internal event Action<string> OnStatusChanged;
        /// <summary>
        /// Raised once per instance, with its id, when the connection closes, so the owner can drop
        /// it.
        /// </summary>
        internal event EventHandler<int> Disconnected;


        private CancellationTokenSource _cancellationTokenSource;
        private NamedPipeServerStream _pipeServer;
        private StringStream _stream;
        private bool _isServerRunning;
        /// <summary>
        /// An int rather than a bool, so that Interlocked.Exchange can flip it atomically in
        /// Disconnect.
        /// </summary>
        private int _isDisconnected;


        /// <summary>
        /// Declared async void, so the caller gets no task and sees the end of serving only through
        /// Disconnected.
        /// </summary>
        public async void StartServingAsync(ReadOnlyDictionary<string, string> validClientIds,
            int minSupportedClientVersion, int maxSupportedClientVersion)
        {
            _isServerRunning = true;
            if (!await AuthenticateClient(validClientIds, minSupportedClientVersion, maxSupportedClientVersion))
            {
                // AuthenticateClient has already disconnected on every failure path, so this
                // second call returns at once through the guard in Disconnect.
                Disconnect();
                _isServerRunning = false;
                return;
            }
            await RespondToClientRequestsUntilCancellation();
        }

        private async Task RespondToClientRequestsUntilCancellation()
        {
            // Ends on cancellation or, through the outer catch, on any read or write failure, such
            // as the IOException raised when the client closes its end.
            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    string message = await _stream.ReadStringAsync();
                    JObject msgObject;
                    try
                    {
                        msgObject = JObject.Parse(message);
                    }
                    catch (Exception ex) //Json parsing exception
                    {
                        // Malformed JSON is answered with BadData, and the connection stays open
                        // for the next request.
                        await SendResponse(new Response
                        {
                            Status = ResponseStatus.Error,
                            Message = "Bad data : " + ex.Message,
                            ErrorCode = ErrorCode.BadData
                        });
                        continue;
                    }

                    // Exceptions from ProcessClientRequest, such as a payload that fails to
                    // deserialize into its type, reach the outer catch and end the session.
                    Response response = ProcessClientRequest(msgObject);
                    await SendResponse(response);
                    msgObject = null;
                }
                catch (Exception) //general exception
                {
                    break;
                }
            }

            Disconnect();
        }

        /// <summary>
        /// Turns one parsed request into a Response by checking the request name first, then, for
        /// data requests, Data.ObjectType and Data.ObjectData. Names match case-insensitively, so
        /// "healthcheck" selects HealthCheck.
        /// </summary>
        private Response ProcessClientRequest(JObject msgObject)
        {
            // Get request type
            if (!msgObject.TryGetValue("Request", out var requestJValue)
                || !Enum.TryParse(requestJValue.ToString(), true, out RequestType request))
            {
                // A missing or unknown request name is reported as BadRequest.
                OnStatusChanged?.Invoke($"Bad request type");
                return new Response {Status = ResponseStatus.Error, Message = "Bad request", ErrorCode = ErrorCode.BadRequest};
            }

            // These three requests need no payload and are answered before Data is checked, so a
            // null or empty Data is accepted for them.
            switch (request)
            {
                case RequestType.GetSendButtonLabel:
                    OnStatusChanged?.Invoke("Customization Send button label request");
                    // Without a subscriber the reply has an Error status but still carries
                    // ErrorCode None.
                    if (GetSendButtonLabel == null)
                    {
                        return new Response
                        {
                            Status = ResponseStatus.Error,
                            Message = "GetSendButtonLabel is null",
                            ErrorCode = ErrorCode.None
                        };
                    }
                    return GetSendButtonLabel?.Invoke();
                case RequestType.GetVelririxOptionsLabels:
                    OnStatusChanged?.Invoke("Customization VelririxOptions labels request");
                    if (GetVelririxOptionsLabels == null)
                    {
                        return new Response
                        {
                            Status = ResponseStatus.Error,
                            Message = "GetVelririxOptionsLabels is null",
                            ErrorCode = ErrorCode.None
                        };
                    }
                    return GetVelririxOptionsLabels?.Invoke();
                case RequestType.HealthCheck:
                    OnStatusChanged?.Invoke("Health check request");
                    return new Response
                    {
                        Status = ResponseStatus.Success,
                        Message = "Connected",
                        ErrorCode = ErrorCode.None
                    };
            }

            // Check message type
            if (!msgObject.TryGetValue("Data", out var dataValue) || !(dataValue is JObject dataJObject))
            {
                // Reached when Data is missing or is not a JSON object, such as JSON null or an
                // array.
                OnStatusChanged?.Invoke($"Bad data : {dataValue}");
                return new Response {Status = ResponseStatus.Error, Message = "Bad data", ErrorCode = ErrorCode.BadData};
            }

            // ActionId is optional; blank values count as absent and reach the event handler as
            // null.
            string actionId = null;
            // Check action Id
            if (dataJObject.TryGetValue("ActionId", out var actionIdValue) &&
                !string.IsNullOrWhiteSpace(actionIdValue.ToString()))
            {
                actionId = actionIdValue.ToString();
            }

            // ObjectType also matches case-insensitively; when it is missing, the status message
            // shows an empty value.
            if (!dataJObject.TryGetValue("ObjectType", out var jObjectType) ||
                !Enum.TryParse(jObjectType.ToString(), true, out ObjectType objectType))
            {
                OnStatusChanged?.Invoke($"Bad object type : {jObjectType}");
                return new Response
                {
                    Status = ResponseStatus.Error,
                    Message = "Bad object type",
                    ErrorCode = ErrorCode.BadObjectType
                };
            }

            // ObjectData must itself be a JSON object, not a string or array holding the payload.
            if (!dataJObject.TryGetValue("ObjectData", out var jObjectData) || !(jObjectData is JObject jObject))
            {
                OnStatusChanged?.Invoke($"Bad Object Data : {jObjectData}");
                return new Response {Status = ResponseStatus.Error, Message = "Bad object data", ErrorCode = ErrorCode.BadData};
            }

            // ObjectData is turned back into text and deserialized into the type named by
            // ObjectType; only the event handler receives the ActionId.
            switch (objectType)
            {
                case ObjectType.Event:
                    // Check Post event request
                    var outlookEvent = JsonConvert.DeserializeObject<OutlookEvent>(jObject.ToString());
                    return OnEventReceive?.Invoke(request, outlookEvent, actionId);
                case ObjectType.Email:
                    // Check Post email request
                    var email = JsonConvert.DeserializeObject<OutlookEmail>(jObject.ToString());
                    return OnEmailReceive?.Invoke(request, email);
                case ObjectType.OutlookExceptionData:
					// Check Post exception request
					var exceptionData = JsonConvert.DeserializeObject<OutlookExceptionData>(jObject.ToString());
					return OnExceptionReceive?.Invoke(request,exceptionData);
                case ObjectType.DeepLinkData:
                    var deepLinkData = JsonConvert.DeserializeObject<DeepLinkData>(jObject.ToString());
                    return OnDeepLinkReceived?.Invoke(request, deepLinkData);
                case ObjectType.NavigationData:
                    var navigationData = JsonConvert.DeserializeObject<NavigationData>(jObject.ToString());
                    return OnNavigationRequested?.Invoke(request, navigationData);
                // Any ObjectType value without a case here is rejected as BadObjectType.
                default:
                    OnStatusChanged?.Invoke($"Unsupported Object Type : {objectType}");
                    return new Response
                    {
                        Status = ResponseStatus.Error,
                        Message = "Unsupported Object Type",
                        ErrorCode = ErrorCode.BadObjectType
                    };
            }
        }

        public async Task<bool> SendResponse(Response response)
        {
            // Returns false instead of throwing, whether the pipe is closed, the response is null
            // and fails to serialize, or the write fails.
            if (_pipeServer?.IsConnected != true)
            {
                return false;
            }

            try
            {
                string responseJsonString = JsonConvert.SerializeObject(JObject.FromObject(response));
                await _stream.WriteStringAsync(responseJsonString);
            }
            catch (Exception)
            {
                // Response sending has failed
                // But we can't help this as there is no indicator on who to report errors
                return false;
            }

            return true;
        }

        /// <summary>
        /// The handshake reads the client id, looks it up and replies Error or Success. It then
        /// reads the version as an integer, checks it against the inclusive range and replies Error
        /// or a final Success. With a range of 3 to 5, "5" is accepted, while "6" or "v5" is
        /// refused.
        /// </summary>
        private async Task<bool> AuthenticateClient(ReadOnlyDictionary<string, string> validClientIds, int clientMinVersion, int clientMaxVersion)
        {
            try
            {
                string clientId = await _stream.ReadStringAsync();
                // The dictionary value is the client type, used only in the status message.
                if (!validClientIds.TryGetValue(clientId, out string clientType))
                {
                    // Error is written before disconnecting so that the client's pending read gets
                    // a reply rather than a closed pipe.
                    await _stream.WriteStringAsync(ResponseStatus.Error.ToString());
                    OnStatusChanged?.Invoke("Untrusted client tried to connect");
                    Disconnect();
                    return false;
                }

                await _stream.WriteStringAsync(ResponseStatus.Success.ToString());
                string clientVersionRaw = await _stream.ReadStringAsync();
                if (!int.TryParse(clientVersionRaw, out int clientVersion ))
                {
                    await _stream.WriteStringAsync(ResponseStatus.Error.ToString());
                    OnStatusChanged?.Invoke($"Could not recognize client version {clientVersionRaw}");
                    Disconnect();
                    return false;
                }

                if (clientVersion < clientMinVersion || clientVersion > clientMaxVersion)
                {
                    await _stream.WriteStringAsync(ResponseStatus.Error.ToString());
                    OnStatusChanged?.Invoke($"Incompatible client of version {clientVersion} tried to connect");
                    Disconnect();
                    return false;
                }

                OnStatusChanged?.Invoke($"Client type is {clientType} of version {clientVersion}");
                
                await _stream.WriteStringAsync(ResponseStatus.Success.ToString());
            }
            catch (TaskCanceledException)
            {
                // The idea is to pass the cancellation request locally even if we are reading or writing to the pipe at that time by disposing the pipe
                Disconnect();
                return false;
            }
            catch (Exception)
            {
                // Any other failure also ends in Disconnect; the Not connected note is raised only
                // if the pipe had already closed.
                if (!_pipeServer.IsConnected)
                {
                    OnStatusChanged?.Invoke($"Not connected");
                }
                // the idea is to recover from bad connection due to client restarts  
                Disconnect();
                return false;
            }

            return true;
        }

        private void Disconnect()
        {
            // Once only, whichever of a failed authentication, the serving loop or Stop comes first.
            if (Interlocked.Exchange(ref _isDisconnected, 1) == 1) return;
            // The pipe is told to disconnect only while still connected, and the disposal below
            // happens either way.
            if (_pipeServer.IsConnected)
            {
                OnStatusChanged?.Invoke("Disconnecting client");
                _pipeServer.Disconnect();
            }

            _pipeServer.Dispose();
            _stream.Dispose();
            // Reported after the pipe and stream are released, with this instance's id.
            Disconnected?.Invoke(this, _serverInstanceId);
        }

        /// <summary>
        /// Does nothing unless StartServingAsync has begun and authentication has not failed.
        /// </summary>
        public void Stop()
        {
            // If not actively serving
            if (!_isServerRunning)
            {
                return;
            }

            // Cancelling first aborts pending pipe operations through the shared token. Disconnect
            // then closes the pipe, and the token source is disposed only after both.
            _cancellationTokenSource.Cancel();

            Disconnect();
            _cancellationTokenSource.Dispose();
            _isServerRunning = false;
            OnStatusChanged?.Invoke("Server stopped");
        }
    }
}
