/*
 * Quartz job factory that has the DI container build each job from its job type. When Quartz
 * returns a job, the factory disposes it if the job implements IDisposable.
 */
using Quartz;
using Quartz.Spi;

namespace API.Infrastructure.Quartz.Jobs;

public class ServiceProviderJobFactory : IJobFactory
{
    private readonly IServiceProvider _serviceProvider;

    public ServiceProviderJobFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
    {
        // Let the DI container instantiate a new instance of the job
        var job = _serviceProvider.GetService(bundle.JobDetail.JobType) as IJob;
        // This is null when the container has no registration for the type.
        return job;
    }

    public void ReturnJob(IJob job)
    {
        if (job is IDisposable disposable)
            disposable.Dispose();
    }
}
