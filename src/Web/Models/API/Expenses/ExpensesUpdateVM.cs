/*
 * Carries replacement values for an expense selected by Id, together with uploaded files; unlike
 * the create model it has no FlatId field.
 */
using Microsoft.AspNetCore.Http;

namespace Web.Models.API.Expenses
{
    public class ExpensesUpdateVM
    {
        public int Id { get; set; }
        public ExpensesType Type { get; set; }
        public ExpensesStatus Status { get; set; }
        public long StartDate { get; set; }
        public decimal Value { get; set; }
        public string? AccountNumber { get; set; }
        public string? Comment { get; set; }

        public List<IFormFile> Files { get; set; }
    }
}
