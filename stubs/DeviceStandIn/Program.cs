// Stand-in for the serial-to-Ethernet units, which aren't here: starts them on 127.0.0.x and reads
// "silent IP", "full IP" and "ok IP" from standard input to set a unit's condition.
using System;
using System.Threading;

namespace DeviceStandIn
{
    static class Program
    {
        static void Main()
        {
            using (UnitsHost host = new UnitsHost())
            {
                host.Start();
                foreach (Unit unit in host.Units)
                    Console.WriteLine("DeviceStandIn: " + unit.GetType().Name + " at " + unit.IP + ":" + unit.Port);
                Console.WriteLine("DeviceStandIn: type 'silent IP', 'full IP' or 'ok IP'.");

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Condition condition;
                    if (words.Length != 2 || !Enum.TryParse(words[0], true, out condition))
                    {
                        Console.WriteLine("DeviceStandIn: unknown line '" + line + "'");
                        continue;
                    }
                    try
                    {
                        host[words[1]].Condition = condition;
                        Console.WriteLine("DeviceStandIn: " + words[1] + " is " + condition);
                    }
                    catch (InvalidOperationException)
                    {
                        Console.WriteLine("DeviceStandIn: no unit at " + words[1]);
                    }
                }
                // Without standard input the units go on answering until the process is stopped.
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
