/*
 * Sends HTML email over SMTP with MailKit, taking the sender address, server, port and credentials
 * from bound EmailSettings. Both SendEmailAsync overloads build a MimeMessage from the fixed
 * display name "HMGT" and the configured address. For each call they then open a new SmtpClient,
 * connect, authenticate, send and disconnect. The second overload builds the body with
 * BodyBuilder, so an uploaded form file can be attached as bytes read through ConvertToBytes.
 */
using Microsoft.Extensions.Options;
using MimeKit;
using MimeKit.Text;
using Web.Infrastructure.Settings;
using Web.Interfaces;
using MailKit.Net.Smtp;

namespace Web.Services;

public class EmailService : IEmailService
{
    /// <summary>
    /// Settings are read once, at construction, from IOptions.Value.
    /// </summary>
    public EmailSettings _emailSettings { get; }

    public EmailService(IOptions<EmailSettings> emailSettings)
    {
        _emailSettings = emailSettings.Value;
    }

    public async Task SendEmailAsync(string email, string subject, string message)
    {
        var emailMessage = new MimeMessage();

        emailMessage.From.Add(new MailboxAddress("HMGT", _emailSettings.UsernameEmail));
        // The recipient gets an empty display name, so only the address is shown.
        emailMessage.To.Add(new MailboxAddress("", email));
        emailMessage.Subject = subject;
        emailMessage.Body = new TextPart(TextFormat.Html)
        {
            Text = message
        };

        using (var client = new SmtpClient())
        {
            // SecureSocketOptions.Auto lets MailKit choose SSL or STARTTLS from the port and what
            // the server supports.
            await client.ConnectAsync(_emailSettings.PrimaryDomain, _emailSettings.PrimaryPort, MailKit.Security.SecureSocketOptions.Auto);
            await client.AuthenticateAsync(_emailSettings.UsernameEmail, _emailSettings.UsernamePassword);
            await client.SendAsync(emailMessage);

            await client.DisconnectAsync(true);
        }
    }

    public async Task SendEmailAsync(string email, string subject, string message, IFormFile file)
    {
        var emailMessage = new MimeMessage();

        emailMessage.From.Add(new MailboxAddress("HMGT", _emailSettings.UsernameEmail));
        emailMessage.To.Add(new MailboxAddress("", email));
        emailMessage.Subject = subject;

        var builder = new BodyBuilder { HtmlBody = message };

        // With a null file, the message is sent with only the HTML body.
        if (file != null)
        {
            builder.Attachments.Add(file.Name, ConvertToBytes(file), ContentType.Parse(file.ContentType));
        }

        emailMessage.Body = builder.ToMessageBody();

        using (var client = new SmtpClient())
        {
            await client.ConnectAsync(_emailSettings.PrimaryDomain, _emailSettings.PrimaryPort, MailKit.Security.SecureSocketOptions.Auto);
            await client.AuthenticateAsync(_emailSettings.UsernameEmail, _emailSettings.UsernamePassword);
            await client.SendAsync(emailMessage);

            await client.DisconnectAsync(true);
        }
    }

    private byte[] ConvertToBytes(IFormFile file)
    {
        byte[] fileBytes = null;

        BinaryReader readers = new BinaryReader(file.OpenReadStream());
        fileBytes = readers.ReadBytes((int)file.Length);

        return fileBytes;
    }
}
