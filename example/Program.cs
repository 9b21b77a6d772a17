// Starts the game: dotnet run --project example [-- --url URL]. Prints the screen after the first
// second, then reads one command a line from standard input until quit or the input ends.
using System;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--url" && i + 1 < args.Length)
                    url = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: dotnet run --project example [-- --url URL]");
                    return 2;
                }
            }

            var driver = new Driver(Console.Out, url);
            Console.Write(driver.Screen());
            Console.WriteLine("commands: " + Driver.Commands);
            string line;
            while (!driver.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                if (!driver.Run(line))
                    break;
            }
            return 0;
        }
    }
}
