/*
 * Schedules one-off Quartz jobs: rent reminders on days 1, 5 and 7 of a month, and an immediate
 * invoice generation for a flat. Jobs and triggers get GUID-based names so repeated calls do not
 * clash. Job data is passed as strings.
 */
using API.Infrastructure.Quartz.Jobs;
using Quartz;
using Quartz.Spi;
using Web.Interfaces;

namespace Web.Services;

internal class SheduleService : ISheduleService
{
    private readonly IScheduler _scheduler;
    private readonly IJobFactory _jobFactory;

    public SheduleService(IScheduler scheduler, IJobFactory jobFactory)
    {
        _scheduler = scheduler;
        _jobFactory = jobFactory;
    }
    public async Task SetRentReminder(string email, string subject, string message)
    {
        var groupName = "RentReminder";

        var job = JobBuilder.Create<RentReminderJob>()
           .WithIdentity(Guid.NewGuid().ToString(), groupName)
           .UsingJobData("email", email)
           .UsingJobData("subject", subject)
           .UsingJobData("message", message)
           .Build();

        // All three triggers target the same job. The first call stores the job together with its
        // trigger, and later calls find the job by key and add only a trigger.
        await SendFirstNotify(job, 1, email);
        await SendFirstNotify(job, 5, email);
        await SendFirstNotify(job, 7, email);
    }

    public async Task AutogenerateTenantInvoice(int flatId)
    {
        var groupName = "AutogenerateInvoice";

        var job = JobBuilder.Create<AutogenerateInvoiceJob>()
          .WithIdentity(Guid.NewGuid().ToString(), groupName)
          .UsingJobData("flatId", flatId.ToString())
          .Build();

        var tempName = Guid.NewGuid().ToString();

        string triggername = $"AI-f{flatId}-{tempName}.trigger";

        // With no start time or schedule set, this trigger fires once, right away.
        ITrigger triggerSendNotify = TriggerBuilder.Create()
            .WithIdentity(triggername)
            .Build();

        await _scheduler.ScheduleJob(job, triggerSendNotify);
    }

    private async Task SendFirstNotify(IJobDetail job, int day, string email)
    {
        DateTime now = DateTime.UtcNow;
        // This is midnight of the given day in the current UTC month. For example, at 10:00 on the
        // 6th, day 5 moves to the 5th of next month, while day 7 stays on the 7th.
        DateTime startDate = new DateTime(now.Year, now.Month, day);
        if (startDate < now)
            startDate = startDate.AddMonths(1);

        var tempName = Guid.NewGuid().ToString();

        string triggername = $"NP-d{day}-{email}-{tempName}.trigger";

        ITrigger triggerSendNotify = TriggerBuilder.Create()
            .WithIdentity(triggername)
            .StartAt(startDate)
            .ForJob(job)
            .Build();

        if (await _scheduler.CheckExists(job.Key))
            await _scheduler.ScheduleJob(triggerSendNotify);
        else
            await _scheduler.ScheduleJob(job, triggerSendNotify);
    }
}
