/*
 * Tests how NetworkManager hands replies and pushed events to the handlers registered for them.
 * Each test builds a fresh NetworkManager on a new GameObject and points it at a FakePeer. It then
 * sends a request or pushes an event, and steps EngineLoop frames through RunUntil until the
 * expected callback has run. The order in which handlers ran is recorded in _calls and compared
 * with the expected sequence. EngineLoop is reset both when a test is built and when it is
 * disposed, so only the current test's objects are driven by the frame loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using UnityEngine;
using WarWings.Network;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WarWings.Tests
{
    /// <summary>
    /// How NetworkManager hands replies and events to the handlers registered for them. Each test
    /// runs the frame loop against a FakePeer, over HTTP to the backend or over Photon after Connect.
    /// </summary>
    public class NetworkManagerTests : IDisposable
    {
        /// <summary>
        /// Every request and most handlers use this one progress sub code; handlers registered
        /// under another code act as a control that must stay silent.
        /// </summary>
        private const short Code = MsProgressOperationSubCode.EndSession;

        /// <summary>
        /// A unique temp folder for each test instance, so data persisted by one test is never read
        /// by the next; Dispose deletes it.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "WarWings.Tests." + Guid.NewGuid().ToString("N"));
        private readonly FakePeer _peer = new FakePeer();
        /// <summary>
        /// Each handler adds its own label here as it runs, so the list records the call order.
        /// </summary>
        private readonly List<string> _calls = new List<string>();
        private readonly NetworkManager _net;

        public NetworkManagerTests()
        {
            // Resetting before the component is added leaves the new NetworkManager as the only
            // object the frame loop drives.
            EngineLoop.Reset();
            Application.persistentDataPath = _dataPath;
            _net = new GameObject("NetworkManager").AddComponent<NetworkManager>();
            _net.SetActiveConfiguration(_peer.Configuration);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            _peer.Dispose();
            // The folder may never have been created if nothing was persisted, so it is checked
            // first and then deleted recursively.
            if (Directory.Exists(_dataPath))
                Directory.Delete(_dataPath, true);
        }

        [Fact]
        public void ProgressHandlers_RunHigherPriorityFirst_ThenTheRequestCallback()
        {
            _net.RegisterProgressHandler(Code, r => _calls.Add("low"), priority: 50);
            _net.RegisterProgressHandler(Code, r => _calls.Add("high"), priority: 200);
            _net.RegisterProgressHandler(Code, r => _calls.Add("default"));
            _net.RegisterProgressHandler(Code, r => _calls.Add("high, later"), priority: 200);
            _net.RegisterProgressHandler(MsProgressOperationSubCode.Buy, r => _calls.Add("other code"));

            // The expected order shows the dispatch rules: the two priority-200 handlers run
            // first, in registration order. The handler with no priority comes next, so the
            // default lies between 50 and 200. Priority 50 runs after it, and the request's own
            // callback runs last.
            Send(RequestDestination.BackEnd, r => _calls.Add("callback"));

            Assert.Equal(new[] { "high", "high, later", "default", "low", "callback" }, _calls);
        }

        [Fact]
        public void CallOnceHandler_IsDroppedAfterItsFirstReply()
        {
            _net.RegisterProgressHandler(Code, r => _calls.Add("once"), callOnce: true);
            _net.RegisterProgressHandler(Code, r => _calls.Add("always"));

            // Two replies: the callOnce handler runs only on the first one, giving "once",
            // "always", "always".
            Send(RequestDestination.BackEnd);
            Send(RequestDestination.BackEnd);

            Assert.Equal(new[] { "once", "always", "always" }, _calls);
        }

        [Fact]
        public void StorageHandlers_OutliveTheSweep_UntilUnregisterAllStorageHandlers()
        {
            _net.RegisterProgressHandler(Code, r => _calls.Add("storage"), storageHandler: true);
            _net.RegisterProgressHandler(Code, r => _calls.Add("screen"));

            // Every handler in the registered list is removed, yet the storage handler still runs
            // on the next send. It stops only after UnregisterAllStorageHandlers.
            foreach (Action<MsOperationResponse> handler in _net.GetAllRegisteredProgressHandlers())
                _net.UnregisterProgressHandler(handler);
            Send(RequestDestination.BackEnd);
            _net.UnregisterAllStorageHandlers();
            Send(RequestDestination.BackEnd);

            Assert.Equal(new[] { "storage" }, _calls);
        }

        [Fact]
        public void FailedReply_GoesToTheErrorHandlers_OrToTheHandlerWithoutOne()
        {
            // The ProgressServer destination needs the Photon link, so the sign-in must finish
            // before sending.
            Connect();
            // Every request is answered with a reply that carries only a message, and the test
            // treats that reply as a failure.
            _peer.Answer = request => new MsOperationResponse(request) { Message = "refused" };
            _net.RegisterProgressHandler(Code, r => _calls.Add("handler"), r => _calls.Add("error handler: " + r.Message));
            _net.RegisterProgressHandler(Code, r => _calls.Add("handler without error handler"));

            // On failure, a handler that has an error handler gets only the error one, and a
            // handler without one gets its normal action. The request's errorCallback then runs in
            // place of its callback.
            Send(RequestDestination.ProgressServer, r => _calls.Add("callback"), r => _calls.Add("error callback"));

            Assert.Equal(new[] { "error handler: refused", "handler without error handler", "error callback" }, _calls);
        }

        [Fact]
        public void Event_ReachesEveryHandlerOfItsSubCode_UntilOneIsRemoved()
        {
            // Kept in a variable so the same delegate instance can be passed to
            // UnregisterEventHandler later.
            Action<byte[]> first = data => _calls.Add("first " + data[0]);
            _net.RegisterEventHandler(WwRuntimeOperationSubCode.FireteamInviteRequest, first);
            _net.RegisterEventHandler(WwRuntimeOperationSubCode.FireteamInviteRequest, data => _calls.Add("second " + data[0]));
            _net.RegisterEventHandler(WwRuntimeOperationSubCode.FireteamJoinRequest, data => _calls.Add("other code " + data[0]));
            // The handlers are registered before Connect and still receive the events pushed after
            // it.
            Connect();

            _peer.PushEvent(WwRuntimeOperationSubCode.FireteamInviteRequest, new byte[] { 1 });
            // Both handlers must see the first event before one is removed, so the removal cannot
            // overlap its delivery.
            RunUntil(() => _calls.Count == 2);
            _net.UnregisterEventHandler(first);
            _peer.PushEvent(WwRuntimeOperationSubCode.FireteamInviteRequest, new byte[] { 2 });
            _peer.PushEvent(WwRuntimeOperationSubCode.FireteamJoinRequest, new byte[] { 3 });
            // Count 4 is reached by "second 2" and "other code 3"; the removed first handler adds
            // nothing for event 2.
            RunUntil(() => _calls.Count == 4);

            Assert.Equal(new[] { "first 1", "second 1", "second 2", "other code 3" }, _calls);
        }

        /// <summary>
        /// As ConnectionManager does once a configuration is active: the HTTP steps, then the sign-in.
        /// </summary>
        private void Connect()
        {
            bool connected = false;
            // The subscription comes before Connect, so a connect event that fires during the
            // first frames is not missed.
            _net.OnConnectEvent.Subscribe(() => connected = true);
            _net.Connect();
            RunUntil(() => connected);
        }

        /// <summary>
        /// Sends a request with the test's sub code and runs frames until its reply has been handled.
        /// </summary>
        private void Send(RequestDestination destination, Action<MsOperationResponse> callback = null, Action<MsOperationResponse> errorCallback = null)
        {
            bool replied = false;
            var request = new MsOperationRequest
            {
                OperationCode = MsOperationCode.ProgressOperationCode,
                OperationSubCode = Code,
                Destination = destination,
                EndPoint = BackEndEndpoints.EndSession
            };
            // Both wrappers set replied, so RunUntil stops on the success path and on the error
            // path. With no test error callback, null is passed, which leaves the manager to route
            // the failure itself.
            _net.SendToServer(request, true, r => { callback?.Invoke(r); replied = true; }, errorCallback == null ? null : r => { errorCallback(r); replied = true; });
            RunUntil(() => replied);
        }

        private static void RunUntil(Func<bool> condition)
        {
            // A five-second wall-clock limit makes a reply that never comes fail the test instead
            // of hanging it.
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.ElapsedMilliseconds < 5000, "Timed out waiting on the frame loop");
                EngineLoop.RunFrame();
                // A short sleep between frames gives the peer time to answer instead of spinning
                // through frames.
                Thread.Sleep(1);
            }
        }
    }
}
