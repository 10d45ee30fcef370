namespace MiriRo.Enum;

/// <summary>
/// Kinds of payroll rule; a varied rule has no fixed times.
/// </summary>
public enum PayrollRuleType
{
    Varied = 3
}
