/*
 * Runs a named-pipe accept loop that waits for one client at a time and hands each connection to
 * its own VelririxPipeServer, keyed by a rising integer id. Each instance's events are forwarded
 * to this class's events, so one set of subscribers answers every client. An instance's
 * Disconnected event removes it from the dictionary, which frees a slot for the loop. Start runs
 * until Stop cancels the shared token source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using WelraVia.Objects;
namespace WelraVia
{
    /// <summary>
    /// Accepts named-pipe clients in a loop and runs each accepted connection as its own
    /// VelririxPipeServer, holding at most MaxClientsAllowed at once.
    /// </summary>
    public class VelririxMultiPipeServer
    {
        /// <summary>
        /// The forwarding lambdas read these events at call time, so handlers added after a client
        /// connects still answer it; with no subscriber the forwarded call returns null, and with
        /// several, the last handler's result is returned.
        /// </summary>
        public event Func<RequestType, OutlookEvent, string, Response> OnEventReceive;
        public event Func<RequestType, OutlookEmail, Response> OnEmailReceive;
        public event Func<RequestType, OutlookExceptionData, Response> OnExceptionReceive;
        public event Func<RequestType, NavigationData, Response> OnNavigationRequested;
        public event Func<RequestType, DeepLinkData, Response> OnDeepLinkReceived;
        public event Func<Response> GetSendButtonLabel;
        public event Func<Response> GetVelririxOptionsLabels;
        public event Action<string> OnStatusChanged;
        public event Action<string> OnNewLogEntry;

        /// <summary>
        /// Caps both the live instances and the pipe's maxNumberOfServerInstances; Start waits
        /// while the dictionary holds this many.
        /// </summary>
        private const int MaxClientsAllowed = 3;
        private readonly ConcurrentDictionary<int, VelririxPipeServer> _serverInstances = new ConcurrentDictionary<int, VelririxPipeServer>();
        private readonly ReadOnlyDictionary<string, string> _clientIds;
        private readonly int _minClientVersion;
        private readonly int _maxClientVersion;
        private bool _hasStarted;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Only grows; a failed wait still uses up an id, so after a failure for id 0 the next
        /// connection gets 1.
        /// </summary>
        private int _nextServerInstanceId;

        public VelririxMultiPipeServer(ReadOnlyDictionary<string, string> clientIds, int minClientVersion, int maxClientVersion)
        {
            _clientIds = clientIds;
            _minClientVersion = minClientVersion;
            _maxClientVersion = maxClientVersion;
        }

        /// <summary>
        /// The returned task completes only when the loop ends after Stop cancels, so awaiting
        /// Start blocks until then; a second call while running returns at once.
        /// </summary>
        public async Task Start()
        {
            if (_hasStarted) return;

            Log("Starting server");

            _hasStarted = true;
            _cancellationTokenSource = new CancellationTokenSource();
            // This loop watches its own source, so after Stop and a new Start it ends instead of
            // running beside the new loop.
            var cancellationToken = _cancellationTokenSource.Token;

            if (_cancellationTokenSource.IsCancellationRequested)
            {
                Log("Stop requested: Stopping Now");
                return;
            }

            while (!cancellationToken.IsCancellationRequested)
            {
                // Polls every three seconds until a Disconnected callback removes an instance and
                // the count drops below three.
                while (_serverInstances.Count >= MaxClientsAllowed)
                {
                    Log("Max number of client connections reached. New clients can try again later");
                    await Task.Delay(3000); // Wait three seconds before checking again
                }

                var serverInstanceId = _nextServerInstanceId++;

                var pipeServer = await WaitForConnectionAsync(serverInstanceId, cancellationToken);
                // Null means creation failed or the wait was cancelled; the loop then rechecks the
                // token and either exits or tries again.
                if (pipeServer != null)
                {
                    // Stored and wired before serving starts, so events raised while serving reach
                    // the subscribers.
                    _serverInstances[pipeServer.ServerInstanceId] = pipeServer;
                    AttachHandlers(pipeServer);
                    Log("Connection established successfully", pipeServer.ServerInstanceId);
                    // Serving runs on the thread pool and its task is not awaited, so the loop
                    // goes straight back to accepting the next client.
                    _ = Task.Run(() =>
                    {
                        pipeServer.StartServingAsync(_clientIds, _minClientVersion, _maxClientVersion);
                    });
                }
            }
        }

        private void AttachHandlers(VelririxPipeServer pipeServer)
        {
            pipeServer.OnEventReceive += (r, e, s) => OnEventReceive?.Invoke(r, e, s);
            pipeServer.OnEmailReceive += (r, e) => OnEmailReceive?.Invoke(r, e);
            pipeServer.OnExceptionReceive += (r, e) => OnExceptionReceive?.Invoke(r, e);
            pipeServer.OnNavigationRequested += (r, n) => OnNavigationRequested?.Invoke(r, n);
            pipeServer.OnDeepLinkReceived += (r, d) => OnDeepLinkReceived?.Invoke(r, d);
            pipeServer.GetSendButtonLabel += () => GetSendButtonLabel?.Invoke();
            pipeServer.GetVelririxOptionsLabels += () => GetVelririxOptionsLabels?.Invoke();
            // Status text is logged and re-raised with the instance number, so instance 2
            // reporting "x" becomes "Server #2 - x".
            pipeServer.OnStatusChanged += (s) =>
            {
                Log(s, pipeServer.ServerInstanceId);
                OnStatusChanged?.Invoke($"Server #{pipeServer.ServerInstanceId} - {s}");
            };
            pipeServer.Disconnected += ServerInstanceDisconnected;
        }

        /// <summary>
        /// The int argument is the instance id; removal lowers the count Start waits on. If the id
        /// is absent, serverInstance is null and the logged id is empty.
        /// </summary>
        private void ServerInstanceDisconnected(object sender, int e)
        {
            if (_serverInstances.TryRemove(e, out var serverInstance))
            {
                Log($"Removed server instance {serverInstance.ServerInstanceId}");
            }
            else
            {
                Log($"Couldn't remove server instance {serverInstance?.ServerInstanceId}");
            }

        }

        /// <summary>
        /// Returns a VelririxPipeServer for the connected stream, or null if creating the stream or
        /// waiting failed or was cancelled.
        /// </summary>
        private async Task<VelririxPipeServer> WaitForConnectionAsync(int serverInstanceId, CancellationToken cancellationToken)
        {
            NamedPipeServerStream serverStream;
            try
            {
                // Message mode keeps each write as one message, so a reader gets whole requests;
                // where the OS lacks it, StringStream ends each message with a terminator.
                serverStream = new NamedPipeServerStream(PipeCredential.PipeName,
                                                         PipeDirection.InOut,
                                                         MaxClientsAllowed,
                                                         StringStream.IsMessageModeSupported ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte,
                                                         PipeOptions.Asynchronous);
            }
            catch (Exception ex)
            {
                Log("Error in creating pipe : " + ex.Message);
                return null;
            }

            Log("Waiting for connection", serverInstanceId);

            try
            {
                // Closing the pipe ends the wait where the platform's wait does not watch the token.
                using (cancellationToken.Register(serverStream.Dispose))
                    await serverStream.WaitForConnectionAsync(cancellationToken);
                // The registration is already released here, so a later cancel no longer disposes
                // the stream now in use.
                Log("Received connection request", serverInstanceId);

                // The instance is given this server's token source, the same one Stop cancels.
                return new VelririxPipeServer(serverInstanceId, serverStream, _cancellationTokenSource);
            }
            catch (Exception)
            {
                serverStream.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Ends the accept loop and stops every instance but leaves them in the dictionary; each is
        /// removed only by its own Disconnected event.
        /// </summary>
        public void Stop()
        {
            // Before the first Start the token source is null, so Cancel runs only when started.
            if (_hasStarted) _cancellationTokenSource.Cancel();
            foreach (var entry in _serverInstances)
            {
                try
                {
                    // A failure in one instance is logged with its stack trace and the rest are
                    // still stopped.
                    entry.Value?.Stop();
                    Log("Server instance was stopped successfully", entry.Key);
                }
                catch (Exception e)
                {
                    Log("Exception stopping server instance - " + e.Message + " - " + e.StackTrace, entry.Key);
                }
            }

            _hasStarted = false;
        }

        private void Log(string log, int? instanceId = null)
        {
            // Example: Log("Waiting", 2) gives "IPC Instance #2 - Waiting"; without an id it gives
            // "IPC - Waiting".
            var logFinal = instanceId == null ? $"IPC - {log}" : $"IPC Instance #{instanceId.Value} - {log}";
            OnNewLogEntry?.Invoke(logFinal);
        }
    }
}
