/*
 * Windows maintenance helpers for a print control hosted in Internet Explorer. IEClass.Found runs
 * a check-and-repair pass and renders an HTML report into a hosted document: it registers a URL
 * protocol that points at URLProtocol.exe next to the application, inspects a browser helper
 * object's registry entries, and sets the IE "Enable Browser Extensions" value. Networks joins
 * registry connection names with WMI adapter configurations by SettingID, and can set static
 * addresses or switch an adapter to DHCP. InternetExplorerMain and BrowserHelperObjects each hold
 * one open registry key that callers must Close. BrowserHelperObjects swaps that key when Disabled
 * or OpenBHO runs, so Installation must be read before either of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Threading;
using System.Text;

namespace NorvoVio
{
    public class IEClass
    {
        /// <summary>
        /// The document whose body Found overwrites with the report; it must be set and have a body
        /// before Found runs, otherwise the exception ends in the outer catch's message box.
        /// </summary>
        public HtmlDocument webBrowser;
        
        /// <summary>
        /// Builds the report in one StringBuilder through three checks in a fixed order: URL
        /// protocol, helper object, then browser extensions. Each repair first pushes the partial
        /// HTML into the document and pumps messages so progress shows during the two-second pause.
        /// finded records whether any repair ran and chooses the closing line. An exception outside
        /// the inner try leaves the document showing the last partial HTML.
        /// </summary>
        public void Found()
        {
            try
            {
                System.Text.StringBuilder html = new System.Text.StringBuilder();
                bool finded = false;
                // Blocks the calling thread for two seconds before any check; nothing is rendered
                // during this wait.
                System.Threading.Thread.Sleep(2000);
                html.AppendLine("<br />");
                html.AppendLine("<span style='font-size:12px'>");
                // The protocol keys are rewritten only when URLProtocol.exe exists in the startup
                // folder. A write failure is reported inline so the remaining checks still run.
                if (!IsURLProtocol())
                {
                    html.AppendLine("<span style='color:red'>URLProtocol.exe程序不存在，很可能被您计算机上的安全软件隔离。</span><br />");
                }
                else
                {
                    html.AppendLine("<span style='color:green'>刷新URL Protocol(多浏览器打印支持)。</span><br />");
                    try
                    {
                        WriteRegistryKey();
                    }
                    catch (Exception err)
                    {
                        html.AppendLine("<span style='color:red'>刷新失败：" + err.Message + "</span><br />");
                    }
                }




                // Installation only reports whether the machine-wide key opened in the
                // constructor, so it is read before Disabled replaces that key.
                BrowserHelperObjects Objects = new BrowserHelperObjects();
                if (Objects.Installation)
                {
                    // Disabled is false only when the per-user Flags value equals 1. In that case
                    // OpenBHO deletes the per-user settings subkey and the pass counts as a
                    // repair.
                    if (!Objects.Disabled)
                    {
                        html.AppendLine("蓝桥打印控件已被禁用。<br />");
                        html.AppendLine("启用中...<br />");
                        System.Windows.Forms.Application.DoEvents();
                        webBrowser.Body.InnerHtml = html.ToString();
                        System.Threading.Thread.Sleep(2000);
                        Objects.OpenBHO();
                        finded = true;
                        html.AppendLine("启用成功！<br />");
                    }
                    else
                    {
                        html.AppendLine("<span style='color:green'>已安装蓝桥打印控件。</span><br />");
                    }
                }
                else
                {
                    html.AppendLine("未安装蓝桥打印控件。<br />");
                }
                // Releases whichever key the object holds now, which is the per-user key once
                // Disabled has been read.
                Objects.Close();




                InternetExplorerMain Main = new InternetExplorerMain();
                // Only an explicit "no", in any case, triggers a repair. A missing value (null) or
                // an unopened Main key ("" from GetStringValue) falls through to the
                // already-enabled branch.
                if (Main.Enable_Browser_Extensions != null && Main.Enable_Browser_Extensions.ToLower() == "no")
                {
                    html.AppendLine("未启用第三方控件扩展。<br />");
                    html.AppendLine("启用中...<br />");
                    System.Windows.Forms.Application.DoEvents();
                    webBrowser.Body.InnerHtml = html.ToString();
                    System.Threading.Thread.Sleep(2000);
                    // The setter writes the string "yes" through SetValue, which skips the write
                    // when the Main key could not be opened.
                    Main.Enable_Browser_Extensions = "yes";
                    finded = true;
                    html.AppendLine("启用成功！<br />");
                }
                else
                {
                    html.AppendLine("<span style='color:green'>已启用第三方控件扩展。</span><br />");
                }
                Main.Close();



                html.AppendLine("<br />");
                // A red restart instruction follows any repair; otherwise a plain completion line
                // is shown.
                if (finded)
                    html.AppendLine("<span style='color:red'>修复完成，请关闭所有IE浏览器窗口，然后重新打开登录系统！</span><br />");
                else
                    html.AppendLine("扫描完成。");
                html.AppendLine("</span>");

                // This final render replaces any partial HTML shown during repairs.
                webBrowser.Body.InnerHtml = html.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("修复IE BHO失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Runs RegAsm.exe from the .NET v2.0.50727 folder to register NorvoVio.dll from the
        /// startup folder with /codebase. A target of 64 selects Framework64, and any other value
        /// selects Framework. Both output streams are redirected and read asynchronously, and
        /// WaitForExit blocks until the tool ends; a launch failure is shown in a message box.
        /// </summary>
        private void RegAsm(int target)
        {
            try
            {
                System.Diagnostics.Process pr = new Process();
                System.IO.DirectoryInfo sysDir = new System.IO.DirectoryInfo(System.Environment.SystemDirectory);
                // The Windows directory is taken as the parent of the system directory, e.g.
                // C:\Windows\System32 gives C:\Windows.
                string win = sysDir.Parent.FullName;

                // E.g. target 64 gives C:\Windows\Microsoft.NET\Framework64\v2.0.50727\RegAsm.exe,
                // and 32 gives ...\Framework\v2.0.50727\RegAsm.exe.
                pr.StartInfo.FileName = win + "\\Microsoft.NET\\Framework" + (target == 64 ? "64" : "") + "\\v2.0.50727\\RegAsm.exe";
                pr.StartInfo.Arguments = string.Format("/codebase \"{0}NorvoVio.dll\"", Application.StartupPath + "\\");

                pr.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pr.ErrorDataReceived += new DataReceivedEventHandler(pr_ErrorDataReceived);

                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.CreateNoWindow = true;
                pr.Start();
                // Both redirected streams are drained; stdout lines have no handler and are
                // dropped, while stderr lines go to pr_ErrorDataReceived.
                pr.BeginOutputReadLine();
                pr.BeginErrorReadLine();
                pr.WaitForExit();
                pr.Close();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Raised once per stderr line; null Data marks the end of the stream and is skipped, so
        /// each non-empty line opens its own message box.
        /// </summary>
        void pr_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                MessageBox.Show("注册控件失败：" + e.Data);
            }
        }

        /// <summary>
        /// Creates or reopens the mtcun key under HKEY_CLASSES_ROOT as a URL protocol handler: a
        /// default value, the "URL Protocol" value, a DefaultIcon, and an open command.
        /// CreateSubKey opens existing keys, so repeated calls overwrite the same values. A write
        /// that throws propagates to Found's inner catch.
        /// </summary>
        public void WriteRegistryKey()
        {
            string appPath = Application.StartupPath + "\\";

            RegistryKey key = Registry.ClassesRoot.CreateSubKey("mtcun");
            key.SetValue("", "mtprintProtocol");
            key.SetValue("URL Protocol", appPath + "URLProtocol.exe");

            RegistryKey icon = key.CreateSubKey("DefaultIcon");
            icon.SetValue("", appPath + "URLProtocol.exe");
            icon.Close();
            key.Close();

            // One CreateSubKey call from the root creates the intermediate shell and open keys as
            // needed.
            key = Registry.ClassesRoot.CreateSubKey("mtcun\\shell\\open\\command");
            // %1 is quoted so a URL containing spaces reaches URLProtocol.exe as a single
            // argument.
            key.SetValue("", appPath + "URLProtocol.exe \"%1\"");
            key.Close();
        }

        /// <summary>
        /// Only checks that the file exists in the startup folder.
        /// </summary>
        public bool IsURLProtocol()
        {
            string url = Application.StartupPath + "\\URLProtocol.exe";
            return System.IO.File.Exists(url);
        }
    }

    /// <summary>
    /// Static helpers that match adapter connection names from the registry to WMI
    /// Win32_NetworkAdapterConfiguration instances by SettingID.
    /// </summary>
    public class Networks
    {
        /// <summary>
        /// Maps each subkey name under the network class key, upper-cased and trimmed, to the Name
        /// value in its Connection subkey. Subkeys without a Connection key or a Name are skipped.
        /// The normalised keys let GetNetworks match upper-cased SettingIDs.
        /// </summary>
        private static Dictionary<string, string> GetNetworkList()
        {
            Dictionary<string, string> list = new Dictionary<string, string>();

            string subPath = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}";
            RegistryKey root = Registry.LocalMachine;
            RegistryKey regSubKey = root.OpenSubKey(subPath);
            string[] subkeys = regSubKey.GetSubKeyNames();
            for (int index = 0; index < subkeys.Length; index++)
            {
                RegistryKey subKey = root.OpenSubKey(subPath + "\\" + subkeys[index] + "\\Connection");
                if (subKey != null)
                {
                    object value = subKey.GetValue("Name", null);
                    if (value != null)
                    {
                        if (!list.ContainsKey(value.ToString()))
                        {
                            list.Add(subkeys[index].ToUpper().Trim(), value.ToString());
                        }
                    }
                    subKey.Close();
                }
            }
            regSubKey.Close();
            root.Close();
            return list;
        }

        /// <summary>
        /// Re-reads the registry map and queries WMI on every call. Instances missing SettingID,
        /// IPEnabled or MACAddress are skipped, but IPEnabled is only null-checked, so adapters
        /// with IP disabled are still returned when their SettingID is in the map.
        /// </summary>
        public static List<Network> GetNetworks()
        {
            Dictionary<string, string> NetworkList = GetNetworkList();
            List<Network> list = new List<Network>();

            System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection managementObjCol = managementClass.GetInstances();
            foreach (System.Management.ManagementObject obj in managementObjCol)
            {
                if (obj["SettingID"] == null) continue;
                if (obj["IPEnabled"] == null) continue;
                if (obj["MACAddress"] == null) continue;

                string SettingID = obj["SettingID"].ToString().ToUpper().Trim();
                if (NetworkList.ContainsKey(SettingID))
                {
                    Network n = new Network();
                    n.Name = NetworkList[SettingID];
                    // The WMI array properties come back as string[] and can be null when unset,
                    // e.g. an adapter with no gateway leaves Getway null.
                    n.Ip = (string[])obj["IPAddress"];
                    n.Dns = (string[])obj["DNSServerSearchOrder"];
                    n.Submask = (string[])obj["IPSubnet"];
                    n.Getway = (string[])obj["DefaultIPGateway"];
                    n.DHCPEnabled = (bool)obj["DHCPEnabled"];
                    // Keeps the WMI casing rather than the upper-cased lookup key, which suits the
                    // exact, case-sensitive match in SetIPAddress and EnableDHCP.
                    n.SettingID = (string)obj["SettingID"];
                    list.Add(n);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first network whose Name equals name exactly, or null when none does; each
        /// call runs the full WMI query again.
        /// </summary>
        public static Network GetNetwork(string name)
        {
            Network n = null;
            List<Network> list = GetNetworks();
            foreach (Network item in list)
            {
                if (item.Name == name)
                {
                    n = item;
                    break;
                }
            }
            return n;
        }

        /// <summary>
        /// Acts on each configuration whose SettingID matches exactly and whose IPEnabled is true.
        /// Settings are applied in order: static address, gateways, then DNS. A null array leaves
        /// that setting untouched. WMI results are stored in outPar but not examined, so only
        /// thrown exceptions reach the caller.
        /// </summary>
        public static void SetIPAddress(string SettingID, string[] ip, string[] submask,
            string[] getway, string[] dns)
        {
            System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
            System.Management.ManagementBaseObject inPar = null;
            System.Management.ManagementBaseObject outPar = null;
            foreach (System.Management.ManagementObject mo in managementObjectCollection)
            {
                if (mo["SettingID"] == null || !mo["SettingID"].ToString().Equals(SettingID)) continue;
                // The cast assumes IPEnabled is present on any instance whose SettingID matched.
                if (!(bool)mo["IPEnabled"]) continue;

                // 设置IP地址和子网掩码
                if (ip != null && submask != null)
                {
                    inPar = mo.GetMethodParameters("EnableStatic");
                    inPar["IPAddress"] = ip;
                    inPar["SubnetMask"] = submask;
                    outPar = mo.InvokeMethod("EnableStatic", inPar, null);
                }
                // 设置网关地址
                if (getway != null)
                {
                    inPar = mo.GetMethodParameters("SetGateways");
                    inPar["DefaultIPGateway"] = getway;
                    outPar = mo.InvokeMethod("SetGateways", inPar, null);
                }
                // 设置DNS地址
                if (dns != null)
                {
                    inPar = mo.GetMethodParameters("SetDNSServerSearchOrder");
                    inPar["DNSServerSearchOrder"] = dns;
                    outPar = mo.InvokeMethod("SetDNSServerSearchOrder", inPar, null);
                }
            }
        }

        /// <summary>
        /// For each matching IP-enabled configuration, calls SetDNSServerSearchOrder with no
        /// arguments and then EnableDHCP.
        /// </summary>
        public static void EnableDHCP(string SettingID)
        {
            System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
            foreach (System.Management.ManagementObject mo in managementObjectCollection)
            {
                if (mo["SettingID"] == null || !mo["SettingID"].ToString().Equals(SettingID)) continue;
                if (!(bool)mo["IPEnabled"]) continue;

                mo.InvokeMethod("SetDNSServerSearchOrder", null);
                mo.InvokeMethod("EnableDHCP", null);
            }
        }
    }

    /// <summary>
    /// Data holder filled by GetNetworks. The arrays mirror WMI and may be null, and SettingID is
    /// the value SetIPAddress and EnableDHCP match against.
    /// </summary>
    public class Network
    {
        public string[] Submask;
        public string[] Ip;
        public string[] Dns;
        public string[] Getway;
        public string Name;
        public bool DHCPEnabled = false;
        public string SettingID = "";
    }

    /// <summary>
    /// Opens the current user's IE Main key for writing in the constructor. If the key does not
    /// exist, regSubKey stays null, the getters return fallback values and SetValue does nothing.
    /// Callers must call Close.
    /// </summary>
    public class InternetExplorerMain
    {
        RegistryKey regSubKey = null;

        public InternetExplorerMain()
        {
            string subPath = "Software\\Microsoft\\Internet Explorer\\Main";
            RegistryKey root = Registry.CurrentUser;
            regSubKey = root.OpenSubKey(subPath, true);
        }

        public string GetStringValue(string name)
        {
            // An unopened key gives "", while a missing value gives null, so callers can tell the
            // two cases apart.
            if (regSubKey == null) return "";
            object value = regSubKey.GetValue(name, null);
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        public int GetIntValue(string name)
        {
            if (regSubKey == null) return -1;
            // A missing value gives -1; a stored value that is not numeric makes Convert.ToInt32
            // throw.
            object value = regSubKey.GetValue(name, -1);
            return Convert.ToInt32(value);
        }

        public object GetValue(string name)
        {
            // Returns "" rather than null when the key is unopened.
            if (regSubKey == null) return "";
            return regSubKey.GetValue(name, null);
        }

        public void SetValue(string name, Object value)
        {
            if (regSubKey != null)
                regSubKey.SetValue(name, value);
        }


        public void Close()
        {
            if (regSubKey != null)
                regSubKey.Close();
        }

        public string Enable_Browser_Extensions
        {
            get
            {
                return GetStringValue("Enable Browser Extensions");
            }
            set
            {
                SetValue("Enable Browser Extensions", value);
            }
        }

    }

    /// <summary>
    /// Holds one registry key at a time. The constructor opens the machine-wide helper object entry
    /// for one CLSID; Disabled and OpenBHO close it and replace it. GetIntValue and SetValue use
    /// regSubKey without a null check.
    /// </summary>
    public class BrowserHelperObjects
    {
        RegistryKey regSubKey = null;
        public BrowserHelperObjects()
        {
            string subPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{A3B20723-1199-8812-131E-C1122D09108E}";
            RegistryKey root = Registry.LocalMachine;
            regSubKey = root.OpenSubKey(subPath, true);
        }

        public int GetIntValue(string name)
        {
            object value = regSubKey.GetValue(name, -1);
            return Convert.ToInt32(value);
        }

        public void SetValue(string name, Object value)
        {
            regSubKey.SetValue(name, value);
        }

        public void Close()
        {
            if (regSubKey != null)
                regSubKey.Close();
        }

        /// <summary>
        /// True whenever a key is currently held, which before Disabled or OpenBHO means the
        /// machine-wide entry opened.
        /// </summary>
        public bool Installation
        {
            get {
                if (regSubKey != null)
                {
                    return true;
                }
                return false;
            }
        }
        public bool Disabled
        {
            get
            {
                // Reading this property closes the machine-wide key opened in the constructor and
                // replaces regSubKey with the per-user settings key, which Close then closes.
                string subPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Ext\\Settings\\{A3B20723-1199-8812-131E-C1122D09108E}";
                RegistryKey root = Registry.CurrentUser;
                Close();
                regSubKey = root.OpenSubKey(subPath, true);
                if (regSubKey == null)
                {
                    return true;
                }
                else
                {
                    // False results only when Flags converts to 1. A missing key, a missing Flags
                    // value or any other number gives true, e.g. Flags 0 gives true.
                    object value = regSubKey.GetValue("Flags");
                    if (value == null) return true;
                    if (Convert.ToInt16(value) == 1) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Closes the held key, opens the per-user Ext\Settings key and deletes the CLSID subkey.
        /// Passing false means no error is raised when that subkey is already absent. regSubKey
        /// still references the closed key afterwards.
        /// </summary>
        public void OpenBHO()
        {
            string subPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Ext\\Settings";
            RegistryKey root = Registry.CurrentUser;
            Close();
            regSubKey = root.OpenSubKey(subPath, true);
            if (regSubKey != null)
            {
                regSubKey.DeleteSubKey("{A3B20723-1199-8812-131E-C1122D09108E}", false);
                regSubKey.Close();
            }
            root.Close();
        }
    }
}
