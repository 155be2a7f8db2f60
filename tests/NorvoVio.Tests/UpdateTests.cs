/*
 * Drives the updater against a local UpdateServer.exe run under mono, which is given a temp folder
 * seeded by each test. A test either clicks the main window's update button and reads the list
 * shown in the "Update" dialog, or calls the private DownFile through reflection. Dispose kills
 * any started server and deletes the folder, so each test begins without leftovers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NorvoVio.Master;
using Xunit;

namespace NorvoVio.Tests
{
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own server field but
        /// the same folder path.
        /// </summary>
        string folder = Path.Combine(Path.GetTempPath(), "NorvoVio.Tests.update");
        Process server;

        public void Dispose()
        {
            // server stays null in the tests that never call StartServer.
            if (server != null) server.Kill();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void Md5GivesSixteenLowerHexCharactersAndLeavesEmptyAsItIs()
        {
            // The expected value is characters 9 to 24 of the 32-character MD5 hex digest of
            // "abc".
            Assert.Equal("3cd24fb0d6963f7d", Update.Md5("abc"));
            Assert.Equal("", Update.Md5(""));
        }

        void StartServer()
        {
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe") + "\" \"" + folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server writes its first output line, so the test does not go on
            // before the server has produced any output.
            server.StandardOutput.ReadLine();
        }

        // Clicks 更新升级 on the main window and gives the dialog's list once the check is done.
        static List<string> ClickUpdate()
        {
            // Filled from inside the timer tick and returned once the form is disposed.
            List<string> items = new List<string>();
            using (MainForm form = new MainForm())
            {
                // A Windows Forms timer ticks on the UI thread, every 100 ms here, and each tick
                // polls the dialog's list.
                Timer timer = new Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms["Update"];
                    ListBox list = (ListBox)dialog.Controls.Find("lbxFileList", true)[0];
                    foreach (string item in list.Items)
                    {
                        // Any one of three entries marks the check as finished: the header for
                        // files to update, the up-to-date message, or a line with the error
                        // prefix.
                        if (item == "需要更新的文件：" || item == "您的版本已最新！" || item.StartsWith("出错："))
                        {
                            timer.Stop();
                            // The whole list is copied, header included, which is why the update
                            // test expects items[0] to be the header.
                            foreach (string s in list.Items) items.Add(s);
                            dialog.Close();
                            // Leaves the loop because the list has already been taken and the
                            // dialog closed.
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
            // Needs at least two DLLs beside the test binary; the first is copied unchanged, and
            // the second is replaced by three bytes so that it differs.
            string same = Path.GetFileName(programFiles[0]), changed = Path.GetFileName(programFiles[1]);
            Directory.CreateDirectory(folder);
            File.Copy(programFiles[0], Path.Combine(folder, same));
            File.WriteAllBytes(Path.Combine(folder, changed), new byte[] { 1, 2, 3 });
            // The test expects this file to be listed as "x.txt", without the .up suffix.
            File.WriteAllText(Path.Combine(folder, "x.txt.up"), "new");
            StartServer();

            List<string> items = ClickUpdate();

            Assert.Equal("需要更新的文件：", items[0]);
            // Three entries means the header, the changed DLL and x.txt, so the unchanged copy
            // must not appear.
            Assert.Equal(3, items.Count);
            Assert.Contains(changed, items);
            Assert.Contains("x.txt", items);
        }

        [Fact]
        public void DownFileSavesWholeFileOverLongerStaleOneAndSavesEmptyFile()
        {
            string saved = Path.Combine(folder, "saved");
            Directory.CreateDirectory(saved);
            File.WriteAllText(Path.Combine(folder, "new.txt"), "new");
            File.WriteAllBytes(Path.Combine(folder, "empty.txt"), new byte[0]);
            // The stale file is longer than "new", so a write that did not truncate would leave
            // trailing bytes and fail the check that follows.
            File.WriteAllText(Path.Combine(saved, "new.txt"), "stale and longer");
            StartServer();

            MethodInfo downFile = typeof(Update).GetMethod("DownFile", BindingFlags.NonPublic | BindingFlags.Instance);
            using (Update update = new Update())
            {
                foreach (string name in new string[] { "new.txt", "empty.txt" })
                {
                    // The URL is the serviceUrl app setting plus the files path and the file name;
                    // the second argument is the local target path.
                    downFile.Invoke(update, new object[] { System.Configuration.ConfigurationManager.AppSettings["serviceUrl"] + "/webplugins5.0/files/" + name, Path.Combine(saved, name) });
                }
            }

            Assert.Equal("new", File.ReadAllText(Path.Combine(saved, "new.txt")));
            Assert.Equal(0, new FileInfo(Path.Combine(saved, "empty.txt")).Length);
        }

        [Fact]
        public void UpdateWithoutServerSaysError()
        {
            // No server is started here, so the last list entry is expected to carry the error
            // prefix.
            List<string> items = ClickUpdate();

            Assert.StartsWith("出错：", items[items.Count - 1]);
        }
    }
}
