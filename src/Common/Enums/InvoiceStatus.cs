/*
 * Payment state of an invoice; generated invoices start as Unpaid.
 */
namespace Common.Enums;

public enum InvoiceStatus
{
    Unpaid,
    Paid
}
