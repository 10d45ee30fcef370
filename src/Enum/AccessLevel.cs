/*
 * Access levels numbered in steps of 100, with None at zero.
 */
namespace MiriRo.Enum;

public enum AccessLevel
{
    None = 0,
    Requestor = 100,
    Employee = 200,
    Leader = 300,
    Manager = 400,
    Executive = 500
}
