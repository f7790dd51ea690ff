// Stand-in for Photon PUN classic's FriendInfo: one entry of the answer to PhotonNetwork.FindFriends.
public class FriendInfo
{
    public string Name { get; internal set; }

    public bool IsOnline { get; internal set; }

    /// <summary>
    /// Empty while the user is in no room.
    /// </summary>
    public string Room { get; internal set; }

    public bool IsInRoom
    {
        get { return !string.IsNullOrEmpty(Room); }
    }
}
