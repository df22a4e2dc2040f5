/*
 * Immutable error payload with a numeric code and a message.
 */
namespace Web.Helpers;

public class ErrorModel
{
    public ErrorModel(int code, string message)
    {
        Code = code;
        Message = message;
    }

    public int Code { get; }
    public string Message { get; }
}
