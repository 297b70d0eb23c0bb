/*
 * Starts one VelririxMultiPipeServer that admits the test client id and the add-in's id, records
 * what each handler gets into public fields and answers with a settable Response. Tests set Answer
 * and Labels to steer replies and read LastRequest, LastReceived, LastActionId and Log after
 * awaiting a send. SendRaw walks the handshake by hand to send text no client would. Dispose stops
 * the server and then the app's copy of sleep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using WelraVia;
using WelraVia.Objects;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One VelririxMultiPipeServer for every test that talks over the pipe: the pipe name is fixed
    /// per user, so tests that use it share this collection and run one after another.
    /// </summary>
    public sealed class PipeServerFixture : IDisposable
    {
        public const string ClientId = "test-client";
        /// <summary>
        /// Accepted client versions; tests connect as 1500 and expect MaxVersion plus one to be
        /// refused.
        /// </summary>
        public const int MinVersion = 1000;
        public const int MaxVersion = 2000;

        public readonly VelririxMultiPipeServer Server;
        /// <summary>The accept loop of the last Start.</summary>
        public Task Accepting;
        /// <summary>
        /// Filled from the server's threads; readers lock it as the handler does.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public RequestType LastRequest;
        public object LastReceived;
        public string LastActionId;
        /// <summary>
        /// Success without Data until a test replaces it; AddInHost.Get sets label texts when it
        /// loads the add-in.
        /// </summary>
        public Func<Response> Labels = () => new Response { Status = ResponseStatus.Success };
        public Response Answer = new Response { Status = ResponseStatus.Success, ErrorCode = ErrorCode.None };

        public PipeServerFixture()
        {
            Server = new VelririxMultiPipeServer(new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
            {
                [ClientId] = "Test",
                [ObtaLia.Utilities.Constants.OutlookAddInClientId] = "Outlook"
            }), MinVersion, MaxVersion);
            Server.OnNewLogEntry += s => { lock (Log) Log.Add(s); };
            // Only event requests carry an action id; every other handler passes null, so
            // LastActionId never keeps an earlier send's value.
            Server.OnEventReceive += (r, e, a) => Receive(r, e, a);
            Server.OnEmailReceive += (r, e) => Receive(r, e, null);
            Server.OnExceptionReceive += (r, e) => Receive(r, e, null);
            Server.OnNavigationRequested += (r, n) => Receive(r, n, null);
            Server.OnDeepLinkReceived += (r, d) => Receive(r, d, null);
            Server.GetVelririxOptionsLabels += () => Labels();
            Accepting = Server.Start();
        }

        /// <summary>
        /// Records the request, then returns whatever Answer holds at that moment.
        /// </summary>
        private Response Receive(RequestType request, object received, string actionId)
        {
            LastRequest = request;
            LastReceived = received;
            LastActionId = actionId;
            return Answer;
        }

        /// <summary>Authenticates with its own stream, then sends one raw request text.</summary>
        public static async Task<string> SendRaw(string request)
        {
            // The handshake order is id, reply, version, reply, then the request; neither reply is
            // checked.
            var pipe = new NamedPipeClientStream(".", PipeCredential.PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            using (var stream = new StringStream(pipe, new Encrypt(PipeCredential.EncryptionKey), CancellationToken.None))
            {
                await pipe.ConnectAsync();
                await stream.WriteStringAsync(ClientId);
                await stream.ReadStringAsync();
                await stream.WriteStringAsync(MinVersion.ToString());
                await stream.ReadStringAsync();
                await stream.WriteStringAsync(request);
                return await stream.ReadStringAsync();
            }
        }

        public void Dispose()
        {
            // Runs once after the last test of the collection; the server stops before the app's
            // copy of sleep is ended.
            Server.Stop();
            AddInHost.StopFakeApp();
        }
    }

    [CollectionDefinition("pipe")]
    public class PipeCollection : ICollectionFixture<PipeServerFixture>
    {
    }
}
