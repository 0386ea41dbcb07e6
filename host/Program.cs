using System;
using UnityEngine;

// The console start that stands in for the Unity player:
//   dotnet run --project host [--seed N] [--scene N]
// then one command a line on stdin (a file can be piped in) until EOF or the game quits.
public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 0, scene = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if ((args[i] == "--seed" || args[i] == "--scene") && i + 1 < args.Length)
            {
                int v;
                if (!int.TryParse(args[i + 1], out v))
                {
                    Console.Error.WriteLine("not a number: " + args[i + 1]);
                    return 2;
                }
                if (args[i] == "--seed") seed = v; else scene = v;
                i++;
            }
            else if (args[i] == "--help" || args[i] == "-h")
            {
                Console.WriteLine("usage: dotnet run --project host [--seed N] [--scene N] < commands");
                Console.WriteLine("commands: key NAME [N] | axis NAME VALUE [N] | wait N | type TEXT | click NAME | hover NAME | find NAME | screen | pad NAME|none");
                return 0;
            }
            else
            {
                Console.Error.WriteLine("unknown argument: " + args[i]);
                return 2;
            }
        }

        var host = new GameHost(seed);
        host.Start(scene);

        bool echo = Console.IsInputRedirected;
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            host.Run(line);
        }
        return 0;
    }
}
