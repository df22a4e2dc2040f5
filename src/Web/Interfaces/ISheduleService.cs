/*
 * Declares rent reminder emails and automatic tenant invoice generation for one flat.
 */
namespace Web.Interfaces
{
    public interface ISheduleService
    {
        Task SetRentReminder(string email, string subject, string message);
        Task AutogenerateTenantInvoice(int flatId);
    }
}
