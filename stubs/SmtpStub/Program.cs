// Stand-in for HMGT's SMTP mail server, which cannot be had here: a small SMTP server on localhost that
// accepts only the configured user's login and writes every message it receives as one .eml file into a folder.
// Usage: dotnet run --project stubs/SmtpStub -- <port> <user> <password> <folder>
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using System.Buffers;
using System.Net;

namespace SmtpStub;

public static class Program
{
    public static Task Main(string[] args) => Run(int.Parse(args[0]), args[1], args[2], args[3], CancellationToken.None);

    public static Task Run(int port, string user, string password, string folder, CancellationToken cancellationToken)
    {
        Directory.CreateDirectory(folder);
        var options = new SmtpServerOptionsBuilder()
            .ServerName("localhost")
            .Endpoint(endpoint => endpoint
                .Endpoint(new IPEndPoint(IPAddress.Loopback, port))
                .AuthenticationRequired()
                .AllowUnsecureAuthentication())
            .Build();

        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add(new FolderMessageStore(folder));
        services.Add(new SingleUserAuthenticator(user, password));

        Console.WriteLine($"SMTP stand-in listening on localhost:{port}, writing mail to {Path.GetFullPath(folder)}");
        return new SmtpServer.SmtpServer(options, services).StartAsync(cancellationToken);
    }
}

class SingleUserAuthenticator(string expectedUser, string expectedPassword) : IUserAuthenticator
{
    public Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken cancellationToken)
    {
        return Task.FromResult(user == expectedUser && password == expectedPassword);
    }
}

class FolderMessageStore(string folder) : MessageStore
{
    public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        var path = Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fff}-{Guid.NewGuid():N}.eml");
        await File.WriteAllBytesAsync(path, buffer.ToArray(), cancellationToken);
        return SmtpResponse.Ok;
    }
}
