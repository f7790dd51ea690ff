// Stand-in for Photon PUN classic's PhotonNetwork: the static front that the game and its NetworkManager call.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>
/// Sends PhotonFrames through networkingPeer. What the server answers is raised through the events
/// below from Service, which the frame loop calls, so callbacks run on the main thread.
/// </summary>
public static class PhotonNetwork
{
    public static PhotonPeer networkingPeer { get; } = new PhotonPeer();

    /// <summary>
    /// Filled by the answer to FindFriends, in the order asked.
    /// </summary>
    public static List<FriendInfo> Friends { get; private set; }

    /// <summary>
    /// The user id the server gave on sign-in.
    /// </summary>
    public static string UserId { get; private set; }

    /// <summary>
    /// Signed in, in a room or not.
    /// </summary>
    public static bool connectedAndReady { get; private set; }

    public static bool inRoom { get; private set; }

    public static event Action OnConnectedToMaster;
    public static event Action<DisconnectCause> OnFailedToConnect;
    public static event Action OnDisconnected;
    public static event Action OnJoinedRoom;
    public static event Action OnJoinRoomFailed;
    public static event Action OnLeftRoom;
    public static event Action OnUpdatedFriendList;
    public static event Action<byte[]> OnOperationResponse;
    public static event Action<byte, short, byte[]> OnEventCall;

    /// <summary>
    /// Closes any link first. The answer raises OnConnectedToMaster or OnFailedToConnect.
    /// </summary>
    public static void ConnectToMaster(string address, string userId, string token)
    {
        connectedAndReady = inRoom = false;
        networkingPeer.Connect(address, new PhotonFrame { Kind = PhotonFrame.Authenticate, Params = new[] { userId, token } });
    }

    /// <summary>
    /// Raises OnDisconnected at once when a signed-in link is closed.
    /// </summary>
    public static void Disconnect()
    {
        bool wasReady = connectedAndReady;
        if (wasReady)
            networkingPeer.Send(new PhotonFrame { Kind = PhotonFrame.Disconnect });
        networkingPeer.Close();
        connectedAndReady = inRoom = false;
        if (wasReady)
            OnDisconnected?.Invoke();
    }

    public static bool OpCustom(byte operationCode, short operationSubCode, byte[] data)
    {
        return Send(new PhotonFrame { Kind = PhotonFrame.OperationRequest, OperationCode = operationCode, OperationSubCode = operationSubCode, Data = data });
    }

    /// <summary>
    /// Only in a room: the server passes the event on to the others there.
    /// </summary>
    public static bool RaiseEvent(byte operationCode, short operationSubCode, byte[] data)
    {
        return inRoom && Send(new PhotonFrame { Kind = PhotonFrame.RaiseEvent, OperationCode = operationCode, OperationSubCode = operationSubCode, Data = data });
    }

    public static bool JoinRandomRoom(byte gameMode, byte expectedPlayers, string nickName, string guestId, int level, List<int> planeIds, string[] expectedUsers)
    {
        string[] lobby = { gameMode.ToString(), expectedPlayers.ToString(), nickName, guestId, level.ToString(), string.Join(",", planeIds) };
        return Send(new PhotonFrame { Kind = PhotonFrame.JoinRandomRoom, Params = lobby.Concat(expectedUsers ?? new string[0]).ToArray() });
    }

    public static bool JoinRoom(string roomName, string leaderUserId, string nickName, string guestId, int level, List<int> planeIds)
    {
        return Send(new PhotonFrame { Kind = PhotonFrame.JoinRoom, Params = new[] { roomName, leaderUserId, nickName, guestId, level.ToString(), string.Join(",", planeIds) } });
    }

    /// <summary>
    /// Sent in a room or not; the answer raises OnLeftRoom.
    /// </summary>
    public static bool LeaveRoom()
    {
        return Send(new PhotonFrame { Kind = PhotonFrame.LeaveRoom });
    }

    /// <summary>
    /// True when the lookup was sent; the answer fills Friends and raises OnUpdatedFriendList.
    /// </summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        return Send(new PhotonFrame { Kind = PhotonFrame.FindFriends, Params = friendsToFind });
    }

    /// <summary>
    /// Raises what has arrived since the last call.
    /// </summary>
    public static void Service()
    {
        PhotonFrame frame;
        while (networkingPeer.TryReceive(out frame))
            Dispatch(frame);
    }

    private static bool Send(PhotonFrame frame)
    {
        if (!connectedAndReady)
            return false;
        networkingPeer.Send(frame);
        return true;
    }

    private static void Dispatch(PhotonFrame frame)
    {
        bool success = frame.OperationSubCode == 0;
        switch (frame.Kind)
        {
            case PhotonFrame.Authenticate:
                if (!success)
                {
                    networkingPeer.Close();
                    OnFailedToConnect?.Invoke(DisconnectCause.InvalidAuthentication);
                    return;
                }
                UserId = frame.Params[0];
                connectedAndReady = true;
                OnConnectedToMaster?.Invoke();
                return;
            case PhotonFrame.JoinRandomRoom:
            case PhotonFrame.JoinRoom:
                inRoom = success;
                if (success)
                    OnJoinedRoom?.Invoke();
                else
                    OnJoinRoomFailed?.Invoke();
                return;
            case PhotonFrame.LeaveRoom:
                inRoom = false;
                OnLeftRoom?.Invoke();
                return;
            case PhotonFrame.FindFriends:
                Friends = new List<FriendInfo>();
                for (int i = 0; i + 2 < frame.Params.Length; i += 3)
                    Friends.Add(new FriendInfo { Name = frame.Params[i], IsOnline = frame.Params[i + 1] == "1", Room = frame.Params[i + 2] });
                OnUpdatedFriendList?.Invoke();
                return;
            case PhotonFrame.OperationResponse:
                OnOperationResponse?.Invoke(frame.Data);
                return;
            case PhotonFrame.Event:
                OnEventCall?.Invoke(frame.OperationCode, frame.OperationSubCode, frame.Data);
                return;
            case PhotonFrame.Disconnect:
                bool wasReady = connectedAndReady;
                networkingPeer.Close();
                connectedAndReady = inRoom = false;
                if (wasReady)
                    OnDisconnected?.Invoke();
                else
                    OnFailedToConnect?.Invoke((DisconnectCause)frame.OperationSubCode);
                return;
        }
    }
}
