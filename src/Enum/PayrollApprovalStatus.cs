/*
 * Payroll approval states with Portuguese names, numbered zero to three.
 */
namespace MiriRo.Enum
{
    public enum PayrollApprovalStatus
    {
        NaoNecessitaAprovacao = 0,
        Pendente = 1,
        Aprovado = 2,
        Reprovado = 3
    }
}
