// Part of the stand-in for the game's server: the router and the sign-in routes of the backend.
using System;
using System.Collections.Specialized;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Router;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// The client sends these as plain MsOperationRequests, with what they need in the query.
    /// </summary>
    public class AuthHandlers
    {
        private readonly Server Server;

        public AuthHandlers(Server server)
        {
            Server = server;
        }

        public void Add()
        {
            HandlerTable<string, NameValueCollection> routes = Server.Http.SignInRoutes;
            routes.Add<MsOperationRequest>(BackEndEndpoints.GetServerConfigurations, GetConfigurations);
            routes.Add<MsOperationRequest>(BackEndEndpoints.IsOnService, IsOnService);
            routes.Add<MsOperationRequest>(BackEndEndpoints.GetGuestId, GetGuestId);
            routes.Add<MsOperationRequest>(BackEndEndpoints.GetAuthToken, GetAuthToken);
        }

        /// <summary>
        /// This server's addresses when the query's version is the one served; an empty list tells
        /// the client to update.
        /// </summary>
        private MsOperationResponse GetConfigurations(MsOperationRequest request, NameValueCollection query)
        {
            GetServerConfigurationsResponse response = new GetServerConfigurationsResponse(request) { Success = true };
            if (query["version"] == Server.Settings.GameVersion)
            {
                response.Configurations.Add(new RegionConfiguration
                {
                    Version = Server.Settings.GameVersion,
                    BackEndAddress = $"http://127.0.0.1:{Server.HttpPort}",
                    ServerAddress = $"127.0.0.1:{Server.PhotonPort}"
                });
            }

            return response;
        }

        private MsOperationResponse IsOnService(MsOperationRequest request, NameValueCollection query)
        {
            return new MsOperationResponse(request) { Success = true };
        }

        /// <summary>
        /// The new guest id is the Token.
        /// </summary>
        private MsOperationResponse GetGuestId(MsOperationRequest request, NameValueCollection query)
        {
            return new MsOperationResponse(request) { Success = true, Token = Guid.NewGuid().ToString("N") };
        }

        /// <summary>
        /// The session token of the query's guest id is the Token; a guest id seen for the first
        /// time gets a new player.
        /// </summary>
        private MsOperationResponse GetAuthToken(MsOperationRequest request, NameValueCollection query)
        {
            return new MsOperationResponse(request) { Success = true, Token = Server.Sessions.Open(Server.Players.GetOrCreate(query["guestId"])) };
        }
    }
}
