/*
 * Starts a game world from the command line, then runs text commands read from standard input, one
 * per line, until "quit" or end of input. --data sets the save folder (default "save" next to the
 * program) and --seed seeds Random (default 1). The first screen is printed, then each command is
 * echoed after "> " and followed by whatever Commands.Run returns.
 */
using System;
using System.IO;

namespace Host
{
    // dotnet run --project host [-- --data DIR] [--seed N] < commands.txt
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "save");
            int seed = 1;
            // The bound i + 1 < Length makes sure every flag has a value after it; a flag given
            // last with no value is ignored.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    // The pre-increment consumes the value, so it is not read again as a flag.
                    data = args[++i];
                }
                else if (args[i] == "--seed")
                {
                    // int.Parse throws on a seed that is not an integer.
                    seed = int.Parse(args[++i]);
                }
            }

            Console.Write(World.Start(data, seed));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string command = line.Trim();
                // Blank lines and "#" comment lines are skipped without being echoed.
                if (command.Length == 0 || command.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + command);
                if (command == "quit")
                {
                    break;
                }
                Console.Write(Commands.Run(command));
            }
            return 0;
        }
    }
}
