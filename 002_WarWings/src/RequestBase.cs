/// <summary>
/// Base request type carrying only a one-byte operation code.
/// </summary>
public class RequestBase
{
    public byte OpCode { set; get; }
}
