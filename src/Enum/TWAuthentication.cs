/*
 * Four TWAuthentication values, None at zero through Facial at three.
 */
namespace MiriRo.Enum;

public enum TWAuthentication
{
    None = 0,
    Login = 1,
    Quiosque = 2,
    Facial = 3
}
