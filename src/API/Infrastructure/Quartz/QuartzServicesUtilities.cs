using API.Infrastructure.Quartz.Jobs;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using System.Collections.Specialized;

namespace API.Infrastructure.Quartz;

public static class QuartzServicesUtilities
{
    public static void UseQuartz(this IApplicationBuilder app)
    {
        app.ApplicationServices.GetService<IScheduler>();
    }

    public static void UseQuartz(this IServiceCollection services, params Type[] jobs)
    {
        services.AddSingleton<IJobFactory, AtlanticJobFactory>();

        // Register each supplied job as a service
        var jobDescriptions = jobs.Select(jobType => new ServiceDescriptor(jobType, jobType, ServiceLifetime.Singleton));

        foreach (var jsd in jobDescriptions)
            services.Add(jsd);

        NameValueCollection config = new()
        {
            {"quartz.serializer.type", "json" },
            {"quartz.jobStore.useProperties", "true" },
            {"quartz.jobStore.type", "Quartz.Impl.AdoJobStore.JobStoreTX, Quartz" },
            {"quartz.jobStore.driverDelegateType", "Quartz.Impl.AdoJobStore.StdAdoDelegate, Quartz" },
            {"quartz.jobStore.dataSource", "myDs" },
            {"quartz.dataSource.myDs.provider", "SqlServer" },
            {"quartz.jobStore.tablePrefix", "QRTZ_" },
            {"quartz.dataSource.myDs.connectionString", "Data Source=db.example;Initial Catalog=app_test;Integrated Security=False;User ID=app_user;Password=<password>;Connect Timeout=15;Encrypt=False;TrustServerCertificate=True;ApplicationIntent=ReadWrite;MultiSubnetFailover=False;MultipleActiveResultSets=True;" },
        };
        services.AddSingleton(provider =>
        {
            var schedulerFactory = new StdSchedulerFactory(config);
            var scheduler = schedulerFactory.GetScheduler().GetAwaiter().GetResult();

            scheduler.JobFactory = provider.GetService<IJobFactory>();

            scheduler.Start();

            return scheduler;
        });
    }

    public static void StartJob<TJob>(IScheduler scheduler, TimeSpan runInterval)
        where TJob : IJob
    {
        var jobName = typeof(TJob).FullName;

        var job = JobBuilder.Create<TJob>().WithIdentity(jobName).Build();

        var trigger = TriggerBuilder.Create()
          .WithIdentity(jobName + ".trigger")
          .StartNow()
          .WithSimpleSchedule(scheduleBuilder => scheduleBuilder
          .WithInterval(runInterval)
          .RepeatForever())
          .Build();

        scheduler.ScheduleJob(job, trigger);
    }
}
