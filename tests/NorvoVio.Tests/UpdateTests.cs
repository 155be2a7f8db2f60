using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NorvoVio.Master;
using Xunit;

namespace NorvoVio.Tests
{
    public class UpdateTests : IDisposable
    {
        string folder = Path.Combine(Path.GetTempPath(), "NorvoVio.Tests.update");
        Process server;

        public void Dispose()
        {
            if (server != null) server.Kill();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void Md5GivesSixteenLowerHexCharactersAndLeavesEmptyAsItIs()
        {
            Assert.Equal("3cd24fb0d6963f7d", Update.Md5("abc"));
            Assert.Equal("", Update.Md5(""));
        }

        // Clicks 更新升级 on the main window and gives the dialog's list once the check is done.
        static List<string> ClickUpdate()
        {
            List<string> items = new List<string>();
            using (MainForm form = new MainForm())
            {
                Timer timer = new Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms["Update"];
                    ListBox list = (ListBox)dialog.Controls.Find("lbxFileList", true)[0];
                    foreach (string item in list.Items)
                    {
                        if (item == "需要更新的文件：" || item == "您的版本已最新！" || item.StartsWith("出错："))
                        {
                            timer.Stop();
                            foreach (string s in list.Items) items.Add(s);
                            dialog.Close();
                            break;
                        }
                    }
                };
                form.Show();
                timer.Start();
                ((Button)form.Controls.Find("btnUpdate", true)[0]).PerformClick();
            }
            return items;
        }

        [Fact]
        public void UpdateListsNewAndChangedFiles()
        {
            string[] programFiles = Directory.GetFiles(Application.StartupPath, "*.dll");
            string same = Path.GetFileName(programFiles[0]), changed = Path.GetFileName(programFiles[1]);
            Directory.CreateDirectory(folder);
            File.Copy(programFiles[0], Path.Combine(folder, same));
            File.WriteAllBytes(Path.Combine(folder, changed), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(folder, "x.txt.up"), "new");
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe") + "\" \"" + folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            server.StandardOutput.ReadLine();

            List<string> items = ClickUpdate();

            Assert.Equal("需要更新的文件：", items[0]);
            Assert.Equal(3, items.Count);
            Assert.Contains(changed, items);
            Assert.Contains("x.txt", items);
        }

        [Fact]
        public void UpdateWithoutServerSaysError()
        {
            List<string> items = ClickUpdate();

            Assert.StartsWith("出错：", items[items.Count - 1]);
        }
    }
}
