// The host's part, the program: starts the server stand-in in this process, loads the scene and
// runs the game, reading typed commands between frames (see Host.Execute; "help" lists them).
//
//   dotnet run --project example -- [--port N] [--ntp-port N] [--server PORT NTP_PORT] [--user FACEBOOK_ID]
//                                   [--cancel-login] [--no-ads] [--gps LAT LON] [--client-version V] [--script FILE] [--quiet]
//
// With --server the start uses a server stand-in already running on those ports (one shared by
// several starts) instead of starting its own.
// From a terminal the frames run in real time and commands are read as typed. With --script, or
// when standard input is not a terminal, the commands are read in turn and "wait" runs its frames
// as fast as the game allows; the program ends after the last command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Option(string name, int offset = 1)
            {
                var index = Array.IndexOf(args, name);
                return index >= 0 && index + offset < args.Length ? args[index + offset] : null;
            }
            float Number(string text, float fallback) => text == null ? fallback : float.Parse(text, CultureInfo.InvariantCulture);

            var script = Option("--script");
            var interactive = script == null && !Console.IsInputRedirected;
            // The answers to the commands go to standard output; the game's and the server's log
            // to standard error, or nowhere with --quiet.
            var output = Console.Out;
            Console.SetOut(args.Contains("--quiet") ? TextWriter.Null : Console.Error);
            EngineHost.LogSink = (type, message) => Console.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            FacebookHost.UserId = Option("--user") ?? FacebookHost.UserId;
            FacebookHost.CancelLogin = args.Contains("--cancel-login");
            Advertisements.AdNetwork.Ready = !args.Contains("--no-ads");
            Application.version = Option("--client-version") ?? Application.version;
            LocationService.SetPosition(Number(Option("--gps"), 52.5212f), Number(Option("--gps", 2), 13.4061f));

            var running = Option("--server") != null;
            var (port, ntpPort) = running
                ? Host.StartServer((int)Number(Option("--server"), 0), (int)Number(Option("--server", 2), 0), true)
                : Host.StartServer((int)Number(Option("--port"), 0), (int)Number(Option("--ntp-port"), 0));
            output.WriteLine($"server stand-in on http://127.0.0.1:{port}/ (NTP {ntpPort}); player {FacebookHost.UserId}; 'help' lists the commands");
            using var host = new Host(interactive);
            host.Load();

            if (!interactive)
            {
                var input = script != null ? new StreamReader(script) : Console.In;
                for (var line = input.ReadLine(); line != null; line = input.ReadLine())
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    output.WriteLine("> " + line);
                    if (line.Trim() == "quit")
                    {
                        break;
                    }
                    Print(output, host.Execute(line));
                }
                return 0;
            }

            // Typed lines arrive on their own thread and run between frames.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
                {
                    lines.Add(line);
                }
                lines.Add("quit");
            }) { IsBackground = true }.Start();
            output.Write("> ");
            while (true)
            {
                host.Step();
                while (lines.TryTake(out var line))
                {
                    if (line.Trim() == "quit")
                    {
                        return 0;
                    }
                    Print(output, host.Execute(line));
                    output.Write("> ");
                }
            }
        }

        private static void Print(TextWriter output, IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                output.WriteLine(line);
            }
            output.Flush();
        }
    }
}
