/*
 * Exercises the Networks lookup and address-setting calls against the first adapter that is up, is
 * not loopback and has an IPv4 address. The constructor records that adapter's id and first IPv4
 * address. It makes sure a Connection subkey with a Name value exists under the adapter's network
 * class key. It also notes whether the class key and the Tcpip interface key were absent
 * beforehand, so Dispose removes only keys that did not exist before the test. Each test then
 * finds the adapter through that name.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace NorvoVio.Tests
{
    public class NetworksTests : IDisposable
    {
        string id, ip, connection, tcpip, name;
        bool connectionMade, tcpipMade;

        public NetworksTests()
        {
            // First throws InvalidOperationException when no adapter qualifies, so these tests
            // need a live IPv4 connection.
            NetworkInterface ni = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                && n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));
            id = ni.Id;
            ip = ni.GetIPProperties().UnicastAddresses.First(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Address.ToString();
            connection = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + id;
            tcpip = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\\" + id;
            // Both checks must run before CreateSubKey below, which also creates the connection
            // key; reversed, connectionMade would always be false and the key would be left
            // behind.
            connectionMade = Registry.LocalMachine.OpenSubKey(connection) == null;
            tcpipMade = Registry.LocalMachine.OpenSubKey(tcpip) == null;
            RegistryKey key = Registry.LocalMachine.CreateSubKey(connection + "\\Connection");
            // An existing Name is kept, so a real connection label is rewritten unchanged; the
            // fallback is written only when the value is missing.
            name = (string)key.GetValue("Name") ?? "测试连接";
            key.SetValue("Name", name);
        }

        public void Dispose()
        {
            // Passing false makes DeleteSubKeyTree skip a key that is already gone instead of
            // throwing.
            if (connectionMade) Registry.LocalMachine.DeleteSubKeyTree(connection, false);
            if (tcpipMade) Registry.LocalMachine.DeleteSubKeyTree(tcpip, false);
        }

        [Fact]
        public void GetNetworksListsNamedInterfaceWithItsAddress()
        {
            // Single fails if no network, or more than one, carries the name.
            Network network = Networks.GetNetworks().Single(n => n.Name == name);
            Assert.Equal(id, network.SettingID);
            Assert.Contains(ip, network.Ip);
            // An unknown connection name is expected to give null, not an exception.
            Assert.Null(Networks.GetNetwork("无此连接"));
        }

        [Fact]
        public void SetIPAddressKeepsWhatIsGivenUntilEnableDHCP()
        {
            Networks.SetIPAddress(id, new string[] { "10.1.2.3" }, new string[] { "255.255.0.0" }, new string[] { "10.1.0.1" }, new string[] { "10.1.0.53" });
            Network network = Networks.GetNetwork(name);
            Assert.Equal(new string[] { "10.1.2.3" }, network.Ip);
            Assert.Equal(new string[] { "255.255.0.0" }, network.Submask);
            Assert.Equal(new string[] { "10.1.0.1" }, network.Getway);
            Assert.Equal(new string[] { "10.1.0.53" }, network.Dns);
            Assert.False(network.DHCPEnabled);

            Networks.SetIPAddress(id, new string[] { "10.1.2.4" }, null, new string[] { "10.1.0.2" }, null);
            network = Networks.GetNetwork(name);
            Assert.Equal(new string[] { "10.1.2.3" }, network.Ip);
            Assert.Equal(new string[] { "10.1.0.2" }, network.Getway);
            Assert.Equal(new string[] { "10.1.0.53" }, network.Dns);

            // After DHCP is enabled, the adapter's live address is expected back and Dns is
            // expected to be null.
            Networks.EnableDHCP(id);
            network = Networks.GetNetwork(name);
            Assert.True(network.DHCPEnabled);
            Assert.Contains(ip, network.Ip);
            Assert.Null(network.Dns);
        }
    }
}
