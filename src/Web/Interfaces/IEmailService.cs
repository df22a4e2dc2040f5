/*
 * Sends an email to one address, either plain or with a single uploaded file attached.
 */
using Microsoft.AspNetCore.Http;

namespace Web.Interfaces
{
    public interface IEmailService
    {
        Task SendEmailAsync(string email, string subject, string message);
        Task SendEmailAsync(string email, string subject, string message, IFormFile file);
    }
}
