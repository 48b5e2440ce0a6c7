// Stand-in for the phone (Android starting the app, its screen and touch): starts the app as Android
// does, prints the screen as text and reads commands from standard input (see Phone).
using System;
using System.Threading;

namespace LanveriaDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // the commands run on the phone's main thread, which has a synchronisation context (as Android's has, and as the tests' runner gives them)
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var phone = new Phone();
            phone.Start();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.WriteLine(phone.Run(line));
            }
            phone.Stop();
            Environment.Exit(0);
        }
    }
}
