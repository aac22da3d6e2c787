/*
 * Polls for the matching device about every 100 ms in an endless loop and prints a message only
 * when its presence changes.
 */
using System;

namespace UrzadzenieHID
{
    class Program
    {
        private const int VID = 1240;
        private const int PID = 21931;

        static void Main(string[] args)
        {
            HumanInterfaceDevice device = new HumanInterfaceDevice(VID, PID);
            Boolean connected = false;
            while (true)
            {

                // The flag makes each message print once per change of state, not on every poll.
                if (!connected && device.IsConnected())
                {
                    connected = true;
                    Console.WriteLine("Polaczono");
                }
                System.Threading.Thread.Sleep(100);
                if (connected && !device.IsConnected())
                {
                    connected = false;
                    Console.WriteLine("Rozlaczono");
                }
                System.Threading.Thread.Sleep(100);
            }
        }

    }
}
