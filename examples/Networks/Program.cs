using System;
using NorvoVio;

namespace Examples
{
    // NorvoVio.dll's network calls:
    //   Networks.exe                               lists the adapters
    //   Networks.exe NAME IP MASK GATEWAY DNS      sets NAME's static address, then shows it
    //   Networks.exe NAME dhcp                     sets NAME to DHCP, then shows it
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                foreach (Network n in Networks.GetNetworks()) Print(n);
                return;
            }
            Network network = Networks.GetNetwork(args[0]);
            if (network == null)
            {
                Console.WriteLine("No adapter named " + args[0]);
                return;
            }
            if (args.Length == 2 && args[1] == "dhcp")
                Networks.EnableDHCP(network.SettingID);
            else
                Networks.SetIPAddress(network.SettingID, new string[] { args[1] }, new string[] { args[2] }, new string[] { args[3] }, new string[] { args[4] });
            Print(Networks.GetNetwork(args[0]));
        }

        static void Print(Network n)
        {
            Console.WriteLine("{0} ({1}) DHCP {2}: IP {3}, mask {4}, gateway {5}, DNS {6}",
                n.Name, n.SettingID, n.DHCPEnabled, Join(n.Ip), Join(n.Submask), Join(n.Getway), Join(n.Dns));
        }

        static string Join(string[] values)
        {
            return values == null ? "-" : string.Join(",", values);
        }
    }
}
