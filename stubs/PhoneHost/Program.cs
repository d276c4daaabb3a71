// The stand-in phone program: `dotnet run --project stubs/PhoneHost -- GuessingTheNumber` (or flashlight)
// starts the app, then does one action a line from standard input and prints the screen after each.
using System;
using System.IO;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: PhoneHost GuessingTheNumber|flashlight");
                return 2;
            }
            var store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PhoneHost", args[0]);
            try
            {
                var phone = new PhoneSession(args[0], store, Console.Out);
                Console.Write(phone.Screen);
                string line;
                while (!phone.Closed && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Do(line));
                }
                phone.Close();
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Unhandled exception: " + e);
                return 1;
            }
        }
    }
}
