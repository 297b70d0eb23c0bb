using log4net;
using System.Threading.Tasks;
using WelraVia;
using WelraVia.Objects;

namespace ObtaLia.Utilities
{
    /// <summary>
    /// Wraps OutlookIpcClient sends. It connects first when needed and retries once after a
    /// NotConnected failure.
    /// </summary>
    public class IpcHelper
    {
        // Property gets the client we track to share data with the service.
        public OutlookIpcClient IpcClient => _outlookIpcClient;

        private readonly OutlookIpcClient _outlookIpcClient;
        /// <summary>
        /// The logger is static, so every new instance replaces the one shared by all instances.
        /// </summary>
        private static log4net.ILog _log;

        // Initializes a new instance of the <see cref="IpcHelper"/> class.
        public IpcHelper(OutlookIpcClient outlookIpcClient)
        {
            _outlookIpcClient = outlookIpcClient;
            _log = LogHelper.GetLogger();
        }

        /// <summary>
        ///   <para>Gets a response from SendDataObject.  Connects the client if needed so that the data object reaches the service.</para> 
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns>
        ///   <para>Returns a WelraVia Response object. </para>
        /// </returns>
        public async Task<Response> SendDataObjectAsync(OutlookDataObject dataObject)
        {
            // Disconnected is treated as final: no connect attempt is made from this state. Only
            // other non-connected states try to connect.
            if (_outlookIpcClient.State == ClientState.Disconnected)
            {
                return new Response { Status = ResponseStatus.Error, ErrorCode = ErrorCode.NotConnected, Message = "NotConnected" };
            }

            if (_outlookIpcClient.State != ClientState.Connected)
            {
                // A connect failure becomes a Failed response that carries the connection error
                // code. Nothing is thrown.
                ConnectionStatus status = await _outlookIpcClient.Connect();
                if (status.State != ClientState.Connected)
                {
                    _log.Error(status.ErrorCode.ToString());
                    return new Response
                    {
                        Status = ResponseStatus.Error, ErrorCode = status.ErrorCode, Message = status.ErrorCode.ToString()
                    };
                }
            }

            if (_outlookIpcClient.State == ClientState.Connected)
            {
                Response response = await SendDataObjectInternalAsync(dataObject);
                // Only a NotConnected failure leads to reconnecting. Any other error is returned
                // unchanged. The resend happens at most once, and its result is returned whatever
                // it is.
                if (response.Status != ResponseStatus.Success && response.ErrorCode == ErrorCode.NotConnected)
                {
                    // If has been error due to a disconnected pipe, we reconnect pipe clients and try to send event
                    // before returning error.
                    ConnectionStatus connectionStatus = await _outlookIpcClient.Connect();

                    if (connectionStatus.State != ClientState.Connected)
                    {
                        _log.Error(connectionStatus.ErrorCode.ToString());
                        return new Response 
                        { 
                            Status = ResponseStatus.Error, 
                            ErrorCode = connectionStatus.ErrorCode, 
                            Message = connectionStatus.ErrorCode.ToString() 
                        };
                    }
                    response = await SendDataObjectInternalAsync(dataObject);
                }

                return response;
            }

            // Reached only if State is no longer Connected when checked after a successful
            // connect.
            return new Response { Status = ResponseStatus.Error, ErrorCode = ErrorCode.NotConnected, Message = "NotConnected" };
        }

        /// <summary>
        ///   <para>Gets a bool from SendExceptionAsync.</para>
        /// </summary>
        /// <param name="ex"></param>
        /// <returns>
        ///   <para>True if the data gathered from the exception was successfully sent to the service's logger.</para> 
        /// </returns>
        public async Task<bool> SendExceptionAsync(System.Exception ex)
        {
            // Follows the same connect-and-retry flow as SendDataObjectAsync. Every failure
            // becomes false, and nothing is logged.
            if (_outlookIpcClient.State == ClientState.Disconnected)
            {
                return false;
            }

            if (_outlookIpcClient.State != ClientState.Connected)
            {
                ConnectionStatus status = await _outlookIpcClient.Connect();
                if (status.State != ClientState.Connected)
                {
                    return false;
                }
            }

            if (_outlookIpcClient.State == ClientState.Connected)
            {
                // ExType is the innermost exception's type, while Message and StackTrace come from
                // the outer exception.
                OutlookExceptionData outlookEx = new OutlookExceptionData
                {
                    ExType = ex.GetBaseException().GetType().ToString(),
                    Message = ex.Message,
                    Source = ex.Source,
                    StackTrace = ex.StackTrace,
                    HResult = ex.HResult,
                    ExToString = ex.ToString()
                };

                Response response =
                    await _outlookIpcClient.SendException(RequestType.LogException, outlookEx);
                if (response.Status != ResponseStatus.Success && response.ErrorCode == ErrorCode.NotConnected)
                {
                    ConnectionStatus status = await _outlookIpcClient.Connect();
                    if (status.State != ClientState.Connected)
                    {
                        return false;
                    }

                    response = await _outlookIpcClient.SendException(RequestType.LogException, outlookEx);
                }

                return response.Status == ResponseStatus.Success;
            }

            return false;
        }

        /// <summary>
        /// <para>Gets a response after the data object is sent to the server as an event or an email.</para>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>
        ///   <para>Returns a Response object. </para>
        /// </returns>
        private async Task<Response> SendDataObjectInternalAsync(OutlookDataObject obj)
        {
            if (obj is OutlookEvent theEvent)
            {
                return await _outlookIpcClient.SendEvent(request: RequestType.SendToVelririx, outlookEvent: theEvent, string.Empty);
            }
            if (obj is OutlookEmail email)
            {
                return await _outlookIpcClient.SendEmail(request: RequestType.SendToVelririx, outlookEmail: email);
            }
            // Any other data object, including null, throws ArgumentException. This method does
            // not catch it.
            throw new System.ArgumentException();
        }
    }
}
