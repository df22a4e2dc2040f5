/*
 * ExpensesService turns only Active expenses into invoices.
 */
namespace Common.Enums;

public enum ExpensesStatus
{
    Active,
    Inactive
}
