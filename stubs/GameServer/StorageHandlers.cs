// Part of the stand-in for the game's server: the storage download that MsStorage.CheckUpdates runs.
using MS.Data;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;

namespace GameServer
{
    /// <summary>
    /// The client asks for the version and downloads the storage when its own differs. There is
    /// one storage, so it is served whatever version is asked for.
    /// </summary>
    public class StorageHandlers
    {
        private readonly Server Server;

        public StorageHandlers(Server server)
        {
            Server = server;
        }

        public void Add()
        {
            Server.Http.Routes.Add<GetCurrentStorageVersionRequest>(BackEndEndpoints.GetStorageVersion, GetVersion);
            Server.Http.Routes.Add<GetStorageHttpRequest>(BackEndEndpoints.GetStorage, GetStorage);
        }

        private MsOperationResponse GetVersion(GetCurrentStorageVersionRequest request, PlayerRecord player)
        {
            return new GetCurrentStorageVersionResponse(request) { Success = true, CurrentVersion = Server.Data.StorageVersion };
        }

        private MsOperationResponse GetStorage(GetStorageHttpRequest request, PlayerRecord player)
        {
            return new GetStorageHttpResponse(request) { Success = true, SerializedAndCompressedStorage = Server.Data.StorageBlob };
        }
    }
}
