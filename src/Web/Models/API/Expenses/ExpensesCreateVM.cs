/*
 * Carries a new expense for a flat: its type, status, decimal amount, optional account number and
 * comment, a start date as a long value, and uploaded files.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Expenses
{
    public class ExpensesCreateVM
    {
        public ExpensesType Type { get; set; }
        public ExpensesStatus Status { get; set; }
        public decimal Value { get; set; }
        public string? AccountNumber { get; set; }
        public string? Comment { get; set; }
        public long StartDate { get; set; }
        [Required]
        public int FlatId { get; set; }
        public List<IFormFile> Files { get; set; }
    }
}
