/*
 * Exercises the pipe clients against the shared fixture server: connecting with a health check,
 * refusal of unknown ids and versions, each send form reaching its handler, a long mail, bad
 * requests, and the Encrypt round trip. Most tests open their own OutlookIpcClient as version
 * 1500, inside the fixture's range, and dispose it at the end. Results are read from the fixture's
 * recorded fields once the send's response has been awaited, so the handler has already run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using WelraVia;
using WelraVia.Objects;
using Xunit;

namespace Tests
{
    [Collection("pipe")]
    public class WelraViaTests
    {
        private readonly PipeServerFixture _server;

        public WelraViaTests(PipeServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Asserts the connection here so a failed connect shows up as such rather than as a later
        /// wrong result.
        /// </summary>
        private static async Task<OutlookIpcClient> Connected()
        {
            var client = new OutlookIpcClient(PipeServerFixture.ClientId, "1500");
            ConnectionStatus status = await client.Connect();
            Assert.Equal(ClientState.Connected, status.State);
            return client;
        }

        [Fact]
        public async Task ClientConnectsWithHealthCheckAndStaysOffOnceDisconnected()
        {
            var client = new OutlookIpcClient(PipeServerFixture.ClientId, "1500");
            ConnectionStatus status = await client.Connect();

            Assert.Equal(ClientState.Connected, status.State);
            Assert.Equal(ErrorCode.None, status.ErrorCode);
            // The log line comes from the health check Connect performs; the lock matches the
            // fixture's writer.
            lock (_server.Log) Assert.Contains(_server.Log, l => l.EndsWith("Health check request"));

            client.Disconnect();
            // With its state set to Disconnected, the client is expected to refuse a new Connect
            // with NotConnected and to fail a labels request without reconnecting.
            client.State = ClientState.Disconnected;
            status = await client.Connect();
            Assert.Equal(ErrorCode.NotConnected, status.ErrorCode);
            Assert.Equal(ResponseStatus.Error, (await client.GetVelririxOptionsLabels()).Status);
        }

        [Fact]
        public async Task AClientWhoseHealthCheckFailedStillDisconnects()
        {
            OutlookIpcClient client = await Connected();
            // A failed health check leaves this state; Disconnect must still end at NotConnected,
            // and CheckConnection must then return false.
            client.State = ClientState.ServerNotRunning; // as a failed health check leaves it

            client.Disconnect();

            Assert.Equal(ClientState.NotConnected, client.State);
            Assert.False(await client.CheckConnection());
        }

        [Fact]
        public async Task ClientsOutsideTheListAreRefused()
        {
            // An id missing from the fixture's list gets UnAuthorizedClient; version 2001, one
            // past MaxVersion, gets InCompatibleVelririxApp, and neither client connects.
            var stranger = new OutlookIpcClient("stranger", "1500");
            ConnectionStatus status = await stranger.Connect();
            Assert.Equal(ClientState.NotConnected, status.State);
            Assert.Equal(ErrorCode.UnAuthorizedClient, status.ErrorCode);

            var tooNew = new OutlookIpcClient(PipeServerFixture.ClientId, (PipeServerFixture.MaxVersion + 1).ToString());
            status = await tooNew.Connect();
            Assert.Equal(ClientState.NotConnected, status.State);
            Assert.Equal(ErrorCode.InCompatibleVelririxApp, status.ErrorCode);
        }

        [Fact]
        public async Task EachFormOfSendEventReachesTheEventHandler()
        {
            using (var client = await Connected())
            {
                var invitee = new LocalInvitee { Name = "Ann", Email = "ann@example.org", IsRequired = true };
                // The raw JObject form; its action id reaches the handler unchanged.
                Response response = await client.SendEvent(RequestType.SendToVelririx, new JObject { [EventKey.Subject] = "raw" }, "a1");
                Assert.Equal(ResponseStatus.Success, response.Status);
                Assert.Equal("raw", ((OutlookEvent)_server.LastReceived).Subject);
                Assert.Equal("a1", _server.LastActionId);

                // The typed form with a null action id; the null LastActionId checked below shows
                // the earlier "a1" was not kept.
                await client.SendEvent(RequestType.SendToVelririx, new OutlookEvent { Subject = "typed", StartDateTime = 5 }, null);
                Assert.Equal("typed", ((OutlookEvent)_server.LastReceived).Subject);
                Assert.Equal(5, ((OutlookEvent)_server.LastReceived).StartDateTime);
                Assert.Null(_server.LastActionId);

                // The field-by-field form: action id, invitees, subject, start, end, all-day flag,
                // time zones, location and description.
                await client.SendEvent(RequestType.SendToVelririx, "a3", new List<LocalInvitee> { invitee }, "fields", 1, 2, true, "UTC", "Room", "Notes");
                var received = (OutlookEvent)_server.LastReceived;
                // The times are written as 1L and 2L because StartDateTime and EndDateTime are
                // longs, and object Equals on an int 1 would not match them.
                Assert.Equal(new object[] { "fields", 1L, 2L, true, "UTC", "Room", "Notes", "ann@example.org", true },
                    new object[] { received.Subject, received.StartDateTime, received.EndDateTime, received.IsAllDayEvent, received.TimeZones,
                        received.Location, received.Description, received.LocalInvitees.Single().Email, received.LocalInvitees.Single().IsRequired });
                Assert.Equal("a3", _server.LastActionId);
            }
        }

        [Fact]
        public async Task AMailManyBuffersLongArrivesWhole()
        {
            // 700 copies of ten digits make a 7000-character body, which has to arrive whole and
            // in order.
            string body = string.Concat(Enumerable.Repeat("0123456789", 700));
            using (var client = await Connected())
            {
                Response response = await client.SendEmail(RequestType.SendToVelririx, new OutlookEmail
                {
                    Subject = "Hello", Body = body, BodyFormat = OutlookBodyFormat.Plain,
                    To = new[] { new OutlookRecipient { Name = "Bob", Email = "bob@example.org" } }
                });

                Assert.Equal(ResponseStatus.Success, response.Status);
                Assert.Equal(RequestType.SendToVelririx, _server.LastRequest);
                var mail = (OutlookEmail)_server.LastReceived;
                Assert.Equal(body, mail.Body);
                Assert.Equal("bob@example.org", mail.To.Single().Email);
                Assert.Equal(OutlookBodyFormat.Plain, mail.BodyFormat);
            }
        }

        [Fact]
        public async Task AnExceptionReachesTheLogger()
        {
            using (var client = await Connected())
            {
                Response response = await client.SendException(RequestType.LogException,
                    new OutlookExceptionData { ExType = "System.InvalidOperationException", Message = "boom", HResult = 7 });

                Assert.Equal(ResponseStatus.Success, response.Status);
                Assert.Equal(RequestType.LogException, _server.LastRequest);
                var received = (OutlookExceptionData)_server.LastReceived;
                Assert.Equal("boom", received.Message);
                Assert.Equal(7, received.HResult);
            }
        }

        [Fact]
        public async Task NavigationAndDeepLinkReachTheirHandlers()
        {
            // The service client is a separate class, connected with the same id and version.
            using (var client = new VelririxServiceIpcClient(PipeServerFixture.ClientId, "1500"))
            {
                Assert.Equal(ClientState.Connected, (await client.Connect()).State);

                Assert.Equal(ResponseStatus.Success, (await client.SendNavigationCommand(new NavigationData(NavigationData.Target.Login))).Status);
                Assert.Equal(NavigationData.Target.Login, ((NavigationData)_server.LastReceived).NavigateTo);

                // The response is not checked; the handler is expected to see NavigateTo set to
                // DeepLink with the payload intact.
                await client.SendDeepLinkCommand(new DeepLinkData { Payload = new JObject { ["id"] = 42 } });
                var deepLink = Assert.IsType<DeepLinkData>(_server.LastReceived);
                Assert.Equal(NavigationData.Target.DeepLink, deepLink.NavigateTo);
                Assert.Equal(42, (int)deepLink.Payload["id"]);
            }
        }

        [Fact]
        public async Task LabelsComeBackFromTheLabelHandler()
        {
            // This Labels function stays on the fixture after the test ends.
            _server.Labels = () => new Response { Status = ResponseStatus.Success, Data = new JObject { ["Event"] = "E", ["Email"] = "M" } };
            using (var client = await Connected())
            {
                Response response = await client.GetVelririxOptionsLabels();
                Assert.Equal(ResponseStatus.Success, response.Status);
                Assert.Equal("E", (string)response.Data["Event"]);
                Assert.Equal("M", (string)response.Data["Email"]);
            }
        }

        [Fact]
        public async Task BadRequestsAreAnsweredWithErrorCodes()
        {
            // SendRaw skips the client so an unknown request name can be sent; the reply text is
            // parsed here.
            Response unknownRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(
                await PipeServerFixture.SendRaw("{\"Request\":\"Fly\",\"Data\":{}}"));
            Assert.Equal(ErrorCode.BadRequest, unknownRequest.ErrorCode);

            using (var client = await Connected())
            {
                // Null data gives BadData, and an unknown object type gives BadObjectType.
                Response missingData = await client.Send(RequestType.SendToVelririx, null);
                Assert.Equal(ResponseStatus.Error, missingData.Status);
                Assert.Equal(ErrorCode.BadData, missingData.ErrorCode);

                Response unknownType = await client.Send(RequestType.SendToVelririx,
                    new JObject { [JsonKey.ObjectType] = "Fax", [JsonKey.ObjectData] = new JObject() });
                Assert.Equal(ErrorCode.BadObjectType, unknownType.ErrorCode);

                // The connection survives bad requests.
                Assert.True(await client.CheckConnection());
            }
        }

        [Fact]
        public void EncryptRoundTripsAndAWrongKeyFails()
        {
            // A 32-character key, and a second one of the same length below.
            var encrypt = new Encrypt("0123456789abcdef0123456789abcdef");
            string cypher = encrypt.EncryptString("héllo wörld");
            Assert.NotEqual("héllo wörld", cypher);
            Assert.Equal("héllo wörld", encrypt.DecryptString(cypher));

            string wrong;
            // A wrong key may either throw or give other text; both count, as long as the plain
            // text never comes back.
            try
            {
                wrong = new Encrypt("fedcba9876543210fedcba9876543210").DecryptString(cypher);
            }
            catch (CryptographicException)
            {
                wrong = null;
            }
            Assert.NotEqual("héllo wörld", wrong);
        }
    }
}
