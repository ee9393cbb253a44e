// Runs the licence server stand-in on its own: RegistrationService <port>
using System;
using System.Threading;

namespace RegistrationService;

public static class Program
{
    public static void Main(string[] args)
    {
        using var server = new RegistrationServer(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine($"Licence server stand-in listening on {server.BaseAddress} (service file line: url={server.BaseAddress})");
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        done.Wait();
    }
}
