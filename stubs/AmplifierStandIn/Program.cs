/*
 * Stand-in amplifier: no amplifier is attached to this machine, so this console program plays one
 * over a pseudo-terminal, answering the frames of the program's own drivers.
 *
 *   mono AmplifierStandIn.exe FAMILY [PORT] [--input DBM]
 *
 * FAMILY: L (EDFA-L, EDFA-N), H (EDFA-H), C (EDFA-C), C33 (EDFA-C's EYDFA-33dBm unit),
 * M (EDFA-M, EDFA-PM) or SP (EDFA-SP). PORT defaults to /dev/ttyUSB0. --input sets the optical
 * input power, so that the alarm paths can be reached.
 */
using System;
using System.Globalization;
using System.Threading;

namespace AmplifierStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: AmplifierStandIn FAMILY [PORT] [--input DBM]");
                return 2;
            }
            Amplifier device = Amplifier.Create(args[0]);
            string port = "/dev/ttyUSB0";
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--input" && i + 1 < args.Length)
                    device.InputPower = float.Parse(args[++i], CultureInfo.InvariantCulture);
                else
                    port = args[i];
            }
            using (new PtyLink(port, device))
            {
                Console.WriteLine("Amplifier stand-in " + args[0] + " on " + port + ", Ctrl+C stops it");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
