// The start: plays Unity's part for the game's scripts on the console (options, then one command a line).
using System;
using System.Collections.Generic;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string save = "save";
            var remote = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                // A flag without a following value falls through to the usage error, exit code 2.
                if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
                else if (args[i] == "--remote" && i + 1 < args.Length)
                {
                    // Splits at the first '=' only: a=b=c gives key a, value b=c; no '=' gives an
                    // empty value; a repeated key keeps the last.
                    string[] kv = args[++i].Split(new[] { '=' }, 2);
                    remote[kv[0]] = kv.Length > 1 ? kv[1] : "";
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--save DIR] [--remote key=value]...");
                    return 2;
                }
            }
            var game = new GameHost(save, remote);
            string line;
            // Stops at end of input or once the game has quit; a failing command prints its error
            // and the loop goes on.
            while (!game.Quitted && (line = Console.ReadLine()) != null)
            {
                try
                {
                    string output = game.Execute(line);
                    if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            game.Quit();
            // Nonzero when the game's exception list is not empty after quitting.
            return game.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
