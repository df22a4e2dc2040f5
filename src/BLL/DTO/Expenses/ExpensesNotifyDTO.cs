/*
 * Result of ExpensesService.Create, carrying the new expense's database id.
 */
namespace BLL.DTO.Expenses;

public class ExpensesNotifyDTO
{
    public int expensesId { get; set; }
}
