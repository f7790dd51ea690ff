// Stand-in for Photon PUN classic's DisconnectCause: why a connection failed or ended.
/// <summary>
/// The value travels as the sub code of a Disconnect frame, so the numbers are on the wire.
/// </summary>
public enum DisconnectCause : short
{
    DisconnectByServer = 1,
    ExceptionOnConnect = 2,
    InvalidAuthentication = 3
}
