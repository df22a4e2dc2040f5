/*
 * Tests the host's mail and scheduled work: the password reset mail, an attachment sent through
 * IEmailService, the invoice job for a flat, and the rent reminder triggers in the Quartz
 * scheduler. Sent mail is read back as files from api.MailFolder and parsed with MimeKit. Mail and
 * jobs may finish after the call that starts them, so reads go through Poll until the expected
 * result shows or time runs out.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using Quartz;
using Quartz.Impl.Matchers;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Web.Interfaces;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class MailAndScheduleTests(ApiFactory api)
{
    /// <summary>
    /// Reads once, then again every 250 ms until done holds or 150 seconds have passed. It returns
    /// the last value either way, so callers must assert on it afterwards.
    /// </summary>
    private static async Task<T> Poll<T>(Func<Task<T>> read, Func<T, bool> done)
    {
        var deadline = DateTime.UtcNow.AddSeconds(150);
        var value = await read();
        while (!done(value) && DateTime.UtcNow < deadline)
        {
            await Task.Delay(250);
            value = await read();
        }
        return value;
    }

    // Waits (bounded) until the SMTP stand-in has written `count` messages to the address.
    private async Task<List<MimeMessage>> MailsTo(string address, int count)
    {
        // On each poll every file in the folder is parsed, and a file is kept only if one of its
        // To addresses matches exactly.
        var mails = await Poll(() => Task.FromResult(Directory.GetFiles(api.MailFolder).Select(f => MimeMessage.Load(f)).Where(m => m.To.Mailboxes.Any(t => t.Address == address)).ToList()), m => m.Count >= count);
        // Equal rather than at-least, so an extra mail to the same address also fails the test.
        Assert.Equal(count, mails.Count);
        return mails;
    }

    [Fact]
    public async Task Reset_password_mails_a_new_password_that_replaces_the_old_one_once_used()
    {
        var admin = await api.Admin();
        await ApiFactory.CreateUser(admin, "Tenant", "r+1@hm.io");
        var guest = api.CreateClient();

        Assert.Equal(HttpStatusCode.OK, (await guest.PostAsJsonAsync("/api/Guest/ResetPassword", new { email = "r+1@hm.io" })).StatusCode);
        var mail = (await MailsTo("r+1@hm.io", 1)).Single();
        Assert.Equal("New password", mail.Subject);
        // The new password is taken from the HTML body as the word characters after the fixed
        // phrase.
        var newPassword = Regex.Match(mail.HtmlBody, "new password is - (\\w+)").Groups[1].Value;
        await api.LoginAs("r+1@hm.io", "secret-pass"); // the old password stands until the mailed one is used
        await api.LoginAs("r+1@hm.io", newPassword);
        // Once the mailed password has been used, the old one is refused.
        Assert.Equal(HttpStatusCode.BadRequest, (await guest.PostAsJsonAsync("/api/Guest/LoginEmail", new { email = "r+1@hm.io", password = "secret-pass" })).StatusCode);

        // An unknown address gets code 102, and a value that is not an address gets 400.
        var unknown = await guest.PostAsJsonAsync("/api/Guest/ResetPassword", new { email = "nobodyhere@hmgt.test" });
        Assert.Equal(102, (await unknown.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
        Assert.Equal(HttpStatusCode.BadRequest, (await guest.PostAsJsonAsync("/api/Guest/ResetPassword", new { email = "no address" })).StatusCode);
    }

    [Fact]
    public async Task Mail_with_an_attached_file_carries_its_bytes()
    {
        var bytes = "meter photo"u8.ToArray();
        // Headers is set before ContentType because FormFile keeps the content type in its
        // headers, which are null until assigned.
        var file = new FormFile(new MemoryStream(bytes), 0, bytes.Length, "photo", "photo.txt") { Headers = new HeaderDictionary(), ContentType = "text/plain" };

        await api.Services.GetRequiredService<IEmailService>().SendEmailAsync("attachment@hmgt.test", "Photo", "<p>see file</p>", file);

        var attachment = (MimePart)(await MailsTo("attachment@hmgt.test", 1)).Single().Attachments.Single();
        using var content = new MemoryStream();
        // DecodeTo undoes the transfer encoding, so the result compares byte for byte with the
        // original.
        attachment.Content.DecodeTo(content);
        Assert.Equal(bytes, content.ToArray());
    }

    [Fact]
    public async Task Scheduled_invoice_job_generates_the_flats_invoices()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Scheduled invoices flat");
        var fields = new { Type = "Rent", Status = "Active", Value = 2100, StartDate = 1767225600, FlatId = flatId };
        await admin.PostAsync("/api/Expenses/Create", ApiFactory.Form(fields, "rent.pdf"));

        // The service is called directly rather than through an HTTP route. The invoice list is
        // then polled because the invoice may appear only after this call returns.
        await api.Services.GetRequiredService<ISheduleService>().AutogenerateTenantInvoice(flatId);

        var invoices = await Poll(() => admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByFlatId?flatId={flatId}"), i => i!.Length > 0);
        // The single invoice is expected to carry the title Rent, the type of the expense created
        // above.
        Assert.Equal("Rent", invoices!.Single().GetProperty("title").GetString());
    }

    [Fact]
    public async Task Rent_reminders_wait_for_days_1_5_and_7_and_mail_when_their_job_runs()
    {
        var scheduler = api.Services.GetRequiredService<IScheduler>();
        await api.Services.GetRequiredService<ISheduleService>().SetRentReminder("reminded@hmgt.test", "Rent reminder", "<p>Rent is due</p>");

        // A day of this month that has passed waits for next month's.
        var keys = (await scheduler.GetTriggerKeys(GroupMatcher<TriggerKey>.AnyGroup())).Where(k => k.Name.Contains("reminded@hmgt.test"));
        // Trigger names include the address, so only this test's triggers are picked up: three of
        // them, one for each reminder day.
        var triggers = await Task.WhenAll(keys.Select(k => scheduler.GetTrigger(k)));
        Assert.Equal([1, 5, 7], triggers.Select(t => t!.GetNextFireTimeUtc()!.Value.Day).Order());
        Assert.All(triggers, t => Assert.True(t!.GetNextFireTimeUtc() > DateTimeOffset.UtcNow));

        // TriggerJob runs the first trigger's job at once instead of on its day, so the mail can
        // be checked now.
        await scheduler.TriggerJob(triggers[0]!.JobKey);
        Assert.Equal("Rent reminder", (await MailsTo("reminded@hmgt.test", 1)).Single().Subject);
    }
}
