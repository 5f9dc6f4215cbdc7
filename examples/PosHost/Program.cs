using System;
using System.IO;
using Paytm;

namespace PosHost
{
    // The POS's part: hand the sale's JSON to the plug-in and print its answer.
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before the plug-in is
            // called.
            string json = File.ReadAllText(args[0]);
            Console.WriteLine(new PaytmIntegrationClass().PerformTransaction(json));
        }
    }
}
