/*
 * Exception type with the three standard constructors, none adding state beyond Exception.
 */
namespace MiriRo.Helpers;

public class ResultException : Exception
{
    public ResultException()
    {
    }

    public ResultException(string message) : base(message)
    {
    }

    public ResultException(string message, Exception inner) : base(message, inner)
    {
    }
}
