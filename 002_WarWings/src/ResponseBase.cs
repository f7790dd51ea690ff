/// <summary>
/// Empty base type for responses, declaring no members.
/// </summary>
public class ResponseBase
{
}
