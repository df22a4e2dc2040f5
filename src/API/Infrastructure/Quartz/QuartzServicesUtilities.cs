/*
 * Wires Quartz into the ASP.NET Core container. The IServiceCollection extension registers the
 * DI-backed job factory and each given job type as a singleton. It also registers a singleton
 * IScheduler that is built lazily on a PostgreSQL ADO job store. The IApplicationBuilder extension
 * resolves that scheduler so it is created and started at startup. StartJob adds a repeating job
 * to a given scheduler.
 */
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
        // Resolving IScheduler runs the singleton factory registered below, which builds and
        // starts the scheduler. If the services-side UseQuartz was never called, nothing is
        // registered and this resolves nothing.
        app.ApplicationServices.GetService<IScheduler>();
    }

    public static void UseQuartz(this IServiceCollection services, params Type[] jobs)
    {
        services.AddSingleton<IJobFactory, ServiceProviderJobFactory>();

        // Register each supplied job as a service
        var jobDescriptions = jobs.Select(jobType => new ServiceDescriptor(jobType, jobType, ServiceLifetime.Singleton));

        foreach (var jsd in jobDescriptions)
            services.Add(jsd);

        // With useProperties set to true, JobDataMap values must be strings. The myDs name used by
        // jobStore.dataSource must match the quartz.dataSource.myDs keys.
        NameValueCollection config = new()
        {
            {"quartz.serializer.type", "json" },
            {"quartz.jobStore.useProperties", "true" },
            {"quartz.jobStore.type", "Quartz.Impl.AdoJobStore.JobStoreTX, Quartz" },
            {"quartz.jobStore.driverDelegateType", "Quartz.Impl.AdoJobStore.StdAdoDelegate, Quartz" },
            {"quartz.jobStore.dataSource", "myDs" },
            {"quartz.dataSource.myDs.provider", "Npgsql" },
            {"quartz.jobStore.tablePrefix", "QRTZ_" },
        };
        services.AddSingleton(provider =>
        {
            // The connection string is read only when the scheduler is first resolved. It is
            // written into the captured config collection before StdSchedulerFactory reads it.
            config["quartz.dataSource.myDs.connectionString"] = provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection");
            var schedulerFactory = new StdSchedulerFactory(config);
            var scheduler = schedulerFactory.GetScheduler().GetAwaiter().GetResult();

            // Without this, Quartz creates jobs with its own factory instead of resolving them
            // from the container.
            scheduler.JobFactory = provider.GetService<IJobFactory>();

            scheduler.Start();

            return scheduler;
        });
    }

    public static void StartJob<TJob>(IScheduler scheduler, TimeSpan runInterval)
        where TJob : IJob
    {
        var jobName = typeof(TJob).FullName;

        // The job and trigger names come from the type's full name, so each job type has one fixed
        // identity. The trigger fires at once and then every runInterval without end.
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
