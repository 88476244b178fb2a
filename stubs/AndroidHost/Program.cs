using System;

namespace AndroidHost
{
    /// <summary>Starts the app and reads commands from standard input (see Host.Commands) until quit.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            using var host = new Host();
            host.Start();
            Console.WriteLine(host.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine(host.Do(line));
            }
            return 0;
        }
    }
}
