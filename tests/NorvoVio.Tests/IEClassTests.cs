/*
 * Xunit tests that drive MainForm's find-and-repair button and check both the HTML report left in
 * the browser's body and the file and registry state it changes. Each test seeds URLProtocol.exe
 * and keys under HKLM, HKCU and HKCR, clicks the button on a shown form and inspects the results.
 * The constructor and Dispose wipe the same file and keys around every test. Parallel runs are
 * turned off for the assembly because all tests share this machine-wide state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using NorvoVio.Master;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorvoVio.Tests
{
    public class IEClassTests : IDisposable
    {
        const string Bho = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects\\{A3B20723-1199-8812-131E-C1122D09108E}";
        const string Settings = "Software\\Microsoft\\Windows\\CurrentVersion\\Ext\\Settings\\{A3B20723-1199-8812-131E-C1122D09108E}";
        const string IEMain = "Software\\Microsoft\\Internet Explorer\\Main";
        /// <summary>
        /// The tests expect Found to look for the executable next to the test assembly's start-up
        /// folder.
        /// </summary>
        string urlProtocol = Path.Combine(Application.StartupPath, "URLProtocol.exe");

        /// <summary>
        /// Clears anything an earlier, aborted run left behind, so each test starts from the same
        /// empty state.
        /// </summary>
        public IEClassTests()
        {
            Dispose();
        }

        /// <summary>
        /// Each delete passes false for throwOnMissing, so a key a test never created does not make
        /// cleanup fail.
        /// </summary>
        public void Dispose()
        {
            File.Delete(urlProtocol);
            Registry.ClassesRoot.DeleteSubKeyTree("mtcun", false);
            Registry.LocalMachine.DeleteSubKeyTree(Bho, false);
            Registry.CurrentUser.DeleteSubKeyTree(Settings, false);
            Registry.CurrentUser.DeleteSubKeyTree(IEMain, false);
        }

        static string ClickFound()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                ((Button)form.Controls.Find("btnFound", true)[0]).PerformClick();
                // The report is whatever Found wrote into the document's body, read back as HTML
                // after the click returns.
                return ((WebBrowser)form.Controls.Find("webBrowser", true)[0]).Document.Body.InnerHtml;
            }
        }

        [Fact]
        public void FoundRepairsProtocolAddOnAndExtensions()
        {
            File.WriteAllText(urlProtocol, "");
            Registry.LocalMachine.CreateSubKey(Bho).Close();
            Registry.CurrentUser.CreateSubKey(Settings).SetValue("Flags", 1);
            Registry.CurrentUser.CreateSubKey(IEMain).SetValue("Enable Browser Extensions", "no");

            string report = ClickFound();

            // Splitting on the success phrase gives one more piece than there are matches, so two
            // matches give three pieces and minus one equals 2.
            Assert.Equal(2, report.Split(new string[] { "启用成功！" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("修复完成", report);
            Assert.Equal(Application.StartupPath + "\\URLProtocol.exe \"%1\"",
                Registry.ClassesRoot.OpenSubKey("mtcun\\shell\\open\\command").GetValue(""));
            // The repair must delete the Settings key outright rather than just reset its Flags
            // value.
            Assert.Null(Registry.CurrentUser.OpenSubKey(Settings));
            Assert.Equal("yes", Registry.CurrentUser.OpenSubKey(IEMain).GetValue("Enable Browser Extensions"));
        }

        [Fact]
        public void FoundWithNothingToFixSaysScanDone()
        {
            File.WriteAllText(urlProtocol, "");
            Registry.LocalMachine.CreateSubKey(Bho).Close();
            Registry.CurrentUser.CreateSubKey(IEMain).SetValue("Enable Browser Extensions", "yes");

            string report = ClickFound();

            Assert.Contains("已安装蓝桥打印控件", report);
            Assert.Contains("已启用第三方控件扩展", report);
            Assert.Contains("扫描完成。", report);
        }

        [Fact]
        public void FoundWithoutURLProtocolSaysItIsMissing()
        {
            string report = ClickFound();

            Assert.Contains("URLProtocol.exe程序不存在", report);
            // Without the executable, no mtcun protocol key may be registered at all.
            Assert.Null(Registry.ClassesRoot.OpenSubKey("mtcun"));
        }
    }
}
