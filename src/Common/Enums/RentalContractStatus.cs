/*
 * FlatService counts a contract as current only when it is Active.
 */
namespace Common.Enums;

public enum RentalContractStatus
{
    Active,
    Inactive,
    Terminated
}
