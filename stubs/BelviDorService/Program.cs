// Runs the BelviDor stand-in on its own: BelviDorService <port> <user>=<password> ...
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BelviDorService;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 0;
        var users = args.Skip(1).Select(a => a.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        await using var server = await BelviDorServer.StartAsync(port, users);
        Console.WriteLine($"BelviDor stand-in listening on {server.BaseAddress}");
        var done = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.TrySetResult(); };
        await done.Task;
    }
}
