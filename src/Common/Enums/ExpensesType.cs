/*
 * Expense kinds; ToString of a member becomes a generated invoice's title.
 */
namespace Common.Enums;

public enum ExpensesType
{
    Administration,
    Battery,
    Cleaning,
    Water_Sewage,
    Fees,
    Rent,
    Unknown
}
