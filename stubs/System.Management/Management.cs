// Stand-in for WMI (System.Management), which Mono's own throws NotImplementedException for: only
// the members Networks calls, over the class Win32_NetworkAdapterConfiguration. Its instances are
// this machine's network interfaces (System.Net.NetworkInformation), loopback left out.
// EnableStatic, SetGateways, SetDNSServerSearchOrder and EnableDHCP don't change the interfaces:
// they keep what they set in Mono's registry under
// HKLM\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\<SettingID>, and that is
// reported from then on in place of the interface's own values.
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace System.Management
{
    public class InvokeMethodOptions
    {
    }

    public class ManagementClass
    {
        string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Any class other than Win32_NetworkAdapterConfiguration throws here, unlike WMI,
            // which returns instances for any class it knows.
            if (path != "Win32_NetworkAdapterConfiguration") throw new NotImplementedException(path);
            ManagementObjectCollection collection = new ManagementObjectCollection();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    collection.objects.Add(new ManagementObject(ni));
            }
            return collection;
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        internal List<ManagementObject> objects = new List<ManagementObject>();

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementBaseObject
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            // An unknown property name gives null in this stub, unlike System.Management, which
            // throws ManagementException.
            get { return properties.ContainsKey(propertyName) ? properties[propertyName] : null; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        const string Interfaces = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\\";

        internal ManagementObject(NetworkInterface ni)
        {
            IPInterfaceProperties ip = ni.GetIPProperties();
            List<string> addresses = new List<string>(), masks = new List<string>(), gateways = new List<string>(), dns = new List<string>();
            foreach (UnicastIPAddressInformation address in ip.UnicastAddresses)
            {
                if (address.Address.AddressFamily != AddressFamily.InterNetwork) continue;
                addresses.Add(address.Address.ToString());
                masks.Add(address.IPv4Mask.ToString());
            }
            foreach (GatewayIPAddressInformation gateway in ip.GatewayAddresses)
            {
                if (gateway.Address.AddressFamily == AddressFamily.InterNetwork) gateways.Add(gateway.Address.ToString());
            }
            foreach (System.Net.IPAddress server in ip.DnsAddresses)
            {
                if (server.AddressFamily == AddressFamily.InterNetwork) dns.Add(server.ToString());
            }
            byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
            this["SettingID"] = ni.Id;
            this["IPEnabled"] = ni.OperationalStatus == OperationalStatus.Up;
            this["MACAddress"] = mac.Length == 0 ? null : BitConverter.ToString(mac).Replace('-', ':');
            this["IPAddress"] = addresses.ToArray();
            this["IPSubnet"] = masks.ToArray();
            this["DefaultIPGateway"] = gateways.ToArray();
            this["DNSServerSearchOrder"] = dns.ToArray();
            this["DHCPEnabled"] = ip.GetIPv4Properties().IsDhcpEnabled;

            RegistryKey key = Registry.LocalMachine.OpenSubKey(Interfaces + ni.Id);
            if (key != null)
            {
                foreach (string name in key.GetValueNames())
                    this[name] = name == "DHCPEnabled" ? (object)((int)key.GetValue(name) == 1) : key.GetValue(name);
                key.Close();
            }
            foreach (string name in new string[] { "IPAddress", "IPSubnet", "DefaultIPGateway", "DNSServerSearchOrder" })
            {
                if (((string[])this[name]).Length == 0) this[name] = null;
            }
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // The method name is ignored and the object comes back empty, unlike WMI, which
            // returns that method's declared in-parameters.
            return new ManagementBaseObject();
        }

        /// <summary>
        /// Only the registry is written and ReturnValue is always 0, unlike WMI, which reconfigures
        /// the adapter and returns that call's status code.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(Interfaces + this["SettingID"]);
            switch (methodName)
            {
                case "EnableStatic":
                    key.SetValue("IPAddress", inParameters["IPAddress"]);
                    key.SetValue("IPSubnet", inParameters["SubnetMask"]);
                    key.SetValue("DHCPEnabled", 0);
                    break;
                case "SetGateways":
                    key.SetValue("DefaultIPGateway", inParameters["DefaultIPGateway"]);
                    break;
                case "SetDNSServerSearchOrder":
                    key.SetValue("DNSServerSearchOrder", inParameters == null ? new string[0] : inParameters["DNSServerSearchOrder"]);
                    break;
                case "EnableDHCP":
                    key.DeleteValue("IPAddress", false);
                    key.DeleteValue("IPSubnet", false);
                    key.DeleteValue("DefaultIPGateway", false);
                    key.SetValue("DHCPEnabled", 1);
                    break;
                default:
                    key.Close();
                    throw new NotImplementedException(methodName);
            }
            key.Close();
            ManagementBaseObject outParameters = new ManagementBaseObject();
            outParameters["ReturnValue"] = 0u;
            return outParameters;
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            // The args are dropped and null in-parameters are passed on, unlike WMI, which maps
            // args onto the method's parameters.
            return InvokeMethod(methodName, null, null)["ReturnValue"];
        }
    }
}
