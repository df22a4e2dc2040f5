/*
 * Quartz job that sends one email, reading the recipient, subject and message strings from the
 * merged job data map and passing them to the email service.
 */
using Quartz;
using Web.Interfaces;

namespace API.Infrastructure.Quartz.Jobs;

public class RentReminderJob : IJob
{
    private readonly IEmailService _emailService;

    public RentReminderJob(IEmailService emailService)
    {
        _emailService = emailService;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        var dataMap = context.MergedJobDataMap;

        var email = dataMap.GetString("email");
        var subject = dataMap.GetString("subject");
        var message = dataMap.GetString("message");

        await _emailService.SendEmailAsync(email, subject, message);
    }
}
