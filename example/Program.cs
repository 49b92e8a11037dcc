using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: boots the game, then plays it from standard input, a command a line (see Commands).
    /// Usage: Example [--data &lt;dir&gt;] [--url &lt;url&gt;] [--config &lt;key&gt;=&lt;value&gt;]...
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string data = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "RacingGame");
            // The connection check goes to a server on this machine.
            string url = "http://127.0.0.1:8080/";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--url" && i + 1 < args.Length)
                    url = args[++i];
                else if (args[i] == "--config" && i + 1 < args.Length && args[i + 1].Contains("="))
                {
                    // The server admin's part: a Parse config parameter (e.g. the announcement's texts).
                    string[] parameter = args[++i].Split(new[] { '=' }, 2);
                    Parse.ParseServer.SetConfig(parameter[0], parameter[1]);
                }
                else
                {
                    Console.Error.WriteLine("usage: Example [--data <dir>] [--url <url>] [--config <key>=<value>]...");
                    return 2;
                }
            }
            Boot.Start(data, url);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Execute(line, Console.Out))
                    break;
            }
            return 0;
        }
    }
}
