/*
 * A recurring cost of a flat with a type, status, start date and amount. ExpensesService invoices
 * only Active rows whose StartDate has passed.
 */
using Common.Enums;

namespace DAL.Entities;

public class Expenses : FlatEntity
{
    public ExpensesType Type { get; set; }
    public ExpensesStatus Status { get; set; }
    public DateTime StartDate { get; set; }
    public decimal Value { get; set; }
    public string? AccountNumber { get; set; }
    public string? Comment { get; set; }
}
