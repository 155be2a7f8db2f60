/*
 * Checks the application folder against a server's file list and installs the files that are
 * missing or changed, with progress shown in a WinForms window. On load, a background thread
 * hashes every local file under the startup folder into a keyed DataTable, downloads an XML list
 * of server paths and hashes, and fills the shared files list with entries that are absent or
 * differ. The start button is enabled only after that thread finishes, so Start always sees the
 * full list. Start downloads each file into an update subfolder, moves it over the live copy,
 * registers the assembly with RegAsm and restarts the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Security;
using System.Windows.Forms;

namespace NorvoVio.Master
{
    public class Update : Form
    {
        public System.Windows.Forms.Button btnStartUpdate;
        private System.Windows.Forms.ListBox lbxFileList;
        private System.Windows.Forms.ProgressBar totalBar;
        private System.Windows.Forms.ProgressBar fileBar;
        private System.Windows.Forms.Label labFileSize;
        private System.Windows.Forms.Label labTotalBar;
        private System.Windows.Forms.Label labCBar;
        private System.Windows.Forms.Label labFileName;
        private System.Windows.Forms.LinkLabel linkDownload;

        private System.ComponentModel.IContainer components = null;

        public Update()
        {
            // Start and DownFile set progress bars and labels directly from a worker thread, which
            // this setting allows; testServer instead posts its list box changes through
            // uiContext.
            CheckForIllegalCrossThreadCalls = false;
            InitializeComponent();
        }

        /// <summary>
        /// Raw server paths, possibly still carrying a transfer suffix that Filter strips.
        /// testServer fills it and Start consumes it.
        /// </summary>
        List<string> files = new List<string>();

        /// <summary>
        /// Created on the constructing thread, so Post queues delegates to that thread's message
        /// loop in the order they were posted.
        /// </summary>
        System.Threading.SynchronizationContext uiContext = new WindowsFormsSynchronizationContext();

        /// <summary>
        /// Falls back to a default server address when the serviceUrl app setting is absent.
        /// </summary>
        string serviceUrl = System.Configuration.ConfigurationManager.AppSettings["serviceUrl"] ?? "http://update.example:3366";

        private void Update_Load(object sender, EventArgs e)
        {
            this.Text = "更新升级";
            labTotalBar.Text = "总进度：";
            labCBar.Text = "当前：";
            btnStartUpdate.Text = "开始升级(&S)";

            // Background thread, so the server check neither blocks the UI nor keeps the process
            // alive once the window closes.
            System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(testServer));
            th.IsBackground = true;
            th.Start();
        }

        private void btnStartUpdate_Click(object sender, EventArgs e)
        {
            // Disabling the button first stops a second click from starting another download pass
            // over the same list.
            btnStartUpdate.Enabled = false;
            System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(Start));
            th.Start();
        }

        /// <summary>
        /// When true, Start ends the process right after calling Application.Restart.
        /// </summary>
        public bool Exit = false;

        /// <summary>
        /// When true, closing the form ends the whole process. Start clears it before restarting.
        /// </summary>
        public bool CloseExit = false;

        private void testServer()
        {
            uiContext.Post(delegate { lbxFileList.Items.Insert(0, "正在连接服务器……"); }, null);

            try
            {
                string startpath = System.Windows.Forms.Application.StartupPath + "\\";

                // Local rows hold paths relative to the startup folder, for example "bin\a.dll",
                // keyed so that Rows.Find can look them up.
                DataTable dt = FileMd5();
                SetFileInfo(dt, startpath, null);

                #region 获取文件列表
                // A null result from GetXML makes GetBytes throw, which the catch below reports in
                // the list.
                string xml = GetXML(string.Format("{0}/webplugins5.0/list.aspx", serviceUrl), "utf-8");
                Stream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
                DataTable list = new DataTable();
                list.ReadXml(stream);
                foreach (System.Data.DataRow dr in list.Rows)
                {
                    // A file is skipped unless both the filtered name under the startup folder and
                    // the raw name under update\ stay inside their base folder, so a name such as
                    // "..\x.dll" is never queued.
                    if (!IsUnderFolder(startpath, Filter((string)dr[0])) || !IsUnderFolder(startpath + "update\\", (string)dr[0]))
                    {
                        continue;
                    }
                    // Local files are stored without suffixes, so the lookup uses the filtered
                    // name, while the raw name is kept for the download URL.
                    if (dt.Rows.Find(Filter((string)dr[0])) == null)
                    {
                        uiContext.Post(delegate { lbxFileList.Items.Add(Filter((string)dr[0])); }, null);
                        files.Add((string)dr[0]);
                    }
                    else
                    {
                        // Column 1 holds the hash, and it only matches when the server uses the
                        // same Base64 MD5 form that MD5GenerateHash produces.
                        if ((string)dt.Rows.Find(Filter((string)dr[0]))[1] != (string)dr[1])
                        {
                            uiContext.Post(delegate { lbxFileList.Items.Add(Filter((string)dr[0])); }, null);
                            files.Add((string)dr[0]);
                        }
                    }
                }
                #endregion

                uiContext.Post(delegate
                {
                    // Removes the "connecting" entry inserted at index 0. The posts run in order,
                    // so that entry is still first.
                    lbxFileList.Items.RemoveAt(0);
                    if (files.Count > 0)
                    {
                        lbxFileList.Items.Insert(0, "需要更新的文件：");
                        btnStartUpdate.Enabled = true;
                    }
                    else
                    {
                        lbxFileList.Items.Add("您的版本已最新！");
                    }
                }, null);
            }
            catch (Exception ex)
            {
                uiContext.Post(delegate { lbxFileList.Items.Add("出错：" + ex.Message); }, null);
            }

        }
        private void Start()
        {
            #region 逐一下载
            totalBar.Minimum = 0;
            totalBar.Maximum = files.Count;
            totalBar.Step = 1;
            // Downloads are staged under update\ and only moved into place after each file is
            // complete.
            string startpath = System.Windows.Forms.Application.StartupPath + "\\update\\";
            for (int i = 0; i < files.Count; i++)
            {
                string f = files[i];
                string folder = System.IO.Path.GetDirectoryName(startpath + f);
                #region 文件

                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }

                labFileName.Text = "下载文件：" + Filter(f);
                // Backslashes become slashes for the URL. DownFile saves to the filtered name, so
                // the file lands at startpath plus Filter(f).
                DownFile(string.Format("{0}/webplugins5.0/files/", serviceUrl) + f.Replace("\\", "/"), startpath + f);

                //移动
                f = Filter(f);
                string fullname = System.Windows.Forms.Application.StartupPath + "\\" + f;
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullname));
                string name = System.IO.Path.GetFileName(fullname).ToLower();
                //master.exe先改名
                if (name == "master.exe")
                {
                    if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\~master.exe"))
                    {
                        System.IO.File.Delete(System.Windows.Forms.Application.StartupPath + "\\~master.exe");
                    }
                    // A running executable can be renamed but not deleted on Windows, so the
                    // current Master.exe is moved aside to ~master.exe before the new copy is
                    // moved in.
                    System.IO.File.Move(System.Windows.Forms.Application.StartupPath + "\\Master.exe", System.Windows.Forms.Application.StartupPath + "\\~master.exe");
                }
                if (System.IO.File.Exists(fullname))
                {
                    // DeleteFile keeps asking the user to retry while the old file is locked.
                    DeleteFile(fullname);
                }
                System.IO.File.Move(startpath + f, System.Windows.Forms.Application.StartupPath + "\\" + f);
                #endregion

                // Maximum equals files.Count, so after the last file the bar is full.
                totalBar.Value = i + 1;

            }
            #endregion
            try
            {
                // A 64-bit process (IntPtr.Size 8) registers the assembly with both the 32- and
                // 64-bit RegAsm. Otherwise only the 32-bit one is used.
                if (System.IntPtr.Size == 8)
                {
                    RegAsm(32);
                    RegAsm(64);
                }
                else
                {
                    RegAsm(32);
                }
            }
            catch
            {

            }
            System.Windows.Forms.MessageBox.Show("升级成功！");
            // Keeps Update_FormClosed from calling Environment.Exit while Restart closes the
            // forms.
            CloseExit = false;
            System.Windows.Forms.Application.Restart();
            if (Exit)
            {
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        public bool DeleteFile(string fileName)
        {
            try
            {
                System.IO.File.Delete(fileName);
                return true;
            }
            catch
            {
                // Each Retry recurses, so this loops until the delete succeeds or the user picks
                // Cancel, which returns false.
                if (System.Windows.Forms.MessageBox.Show("请关闭所有浏览器窗口。", "", System.Windows.Forms.MessageBoxButtons.RetryCancel) == System.Windows.Forms.DialogResult.Retry)
                {
                    return DeleteFile(fileName);
                }
                return false;
            }
        }

        private void DownFile(string Url, string savePath)
        {
            WebClient wc = new WebClient();
            #region 获取远程文件大小
            Int64 allsize;
            // This first request only reads ContentLength. A value of -1 (unknown) or 0 takes the
            // plain DownloadFile path, which shows no progress.
            WebRequest request = WebRequest.Create(Url);
            using (WebResponse response = request.GetResponse())
            {
                allsize = response.ContentLength;
                if (allsize <= 0)
                {
                    response.Close();
                    wc.DownloadFile(Url, Filter(savePath));
                    return;
                }
            }
            #endregion

            fileBar.Minimum = 0;
            fileBar.Maximum = (int)allsize;
            fileBar.Step = 1;
            int downsize = 0;
            Stream resStream = wc.OpenRead(Url);
            // The whole file is buffered in memory and written only once it has fully arrived, so
            // a broken transfer never leaves a partial file at savePath.
            byte[] btArray = new byte[allsize];
            int bytesLeft = btArray.Length;
            int bytesRead = 0;
            bool success = true;
            while (bytesLeft > 0)
            {
                int length = resStream.Read(btArray, bytesRead, bytesLeft);
                // Read returns 0 when the stream ends early. The buffer is then discarded and the
                // download starts over from the beginning.
                if (length == 0)
                {
                    success = false;
                    break;
                }
                bytesRead += length;
                bytesLeft -= length;
                downsize += length;
                if (downsize <= allsize)
                {
                    fileBar.Value = downsize;
                }
                // Shown in whole KB, for example 5120 of 20480 bytes shows "5/20Kb".
                labFileSize.Text = (bytesRead / 1024).ToString() + "/" + (allsize / 1024) + "Kb";
            }

            if (success)
            {
                using (FileStream fs = new FileStream(Filter(savePath), FileMode.Create, FileAccess.Write))
                {
                    fs.Write(btArray, 0, bytesRead);
                }
                resStream.Close();
            }
            else
            {
                resStream.Close();
                DownFile(Url, savePath);
            }

        }

        private static bool IsUnderFolder(string baseDir, string relative)
        {
            try
            {
                // Both paths are normalised with GetFullPath so that ".." segments are resolved
                // before the prefix test. For example, base "C:\App\" with "..\x.dll" gives
                // "C:\x.dll", which fails. Invalid paths throw and yield false.
                string root = Path.GetFullPath(baseDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(baseDir + relative);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 文件名过滤
        /// </summary>
        /// <param name="fileName">完整路径</param>
        private string Filter(string fileName)
        {
            // Strips the suffixes in a fixed order, so "x.sw.zip.up" becomes "x.sw.zip" and then
            // "x", and "bin\a.dll.up" becomes "bin\a.dll".
            if (fileName.EndsWith(".up"))
            {
                fileName = fileName.Substring(0, fileName.Length - 3);
            }
            if (fileName.EndsWith(".sw.zip"))
            {
                fileName = fileName.Substring(0, fileName.Length - 7);
            }
            if (fileName.EndsWith(".sw.txt"))
            {
                fileName = fileName.Substring(0, fileName.Length - 7);
            }
            return fileName;
        }
        /// <param name="dirpath">站点的物理路径</param>
        /// <param name="dirpath2">内部文件夹路径</param>
        private void SetFileInfo(DataTable dt, string dirpath, string dirpath2)
        {
            // dirpath2 is the path relative to dirpath, built up through the recursion. Top level
            // is "", and one level down is "bin\", so the row keys stay relative.
            dirpath2 = string.IsNullOrEmpty(dirpath2) ? "" : dirpath2 + "\\";
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dirpath + dirpath2);
            foreach (System.IO.FileSystemInfo item in dirInfo.GetFileSystemInfos())
            {
                if (item is System.IO.FileInfo)
                {
                    //以下扩展名的将被过滤
                    if ("|.cs|.csproj|.user|.sln|.suo|.disco|.wsdl|.map|.log|.pdb|".Contains("|" + item.Extension.ToLower() + "|"))
                    {
                        continue;
                    }
                    string filename = dirpath2 + item.Name;
                    string md5 = MD5GenerateHash(dirpath + filename);
                    DataRow dr = dt.NewRow();
                    dr[0] = filename;
                    dr[1] = md5;
                    dt.Rows.Add(dr);

                }
                else if (item is System.IO.DirectoryInfo)
                {
                    //以下文件夹名将被过滤
                    if ("|obj|properties|resources|aspnet_client|app_class|app_data|silver|".Contains("|" + item.Name.ToLower() + "|"))
                    {
                        continue;
                    }
                    string subfolder = dirpath2 + item.Name;
                    //递归调用
                    SetFileInfo(dt, dirpath, subfolder);
                }
            }
        }

        /// <summary>
        /// 字符串的MD5加密
        /// </summary>
        /// <param name="Str">待处理的字符串</param>
        /// <returns>md5加密后的字符串</returns>
        public static string Md5(string Str)
        {
            if (Str != null && Str != "")
            {
                // The hash comes back as 32 hex characters. Characters 8 to 23 are kept as a
                // 16-character lowercase string. Null or empty input is returned unchanged.
                Str = FormsAuthentication.HashPasswordForStoringInConfigFile(Str.Trim(), "MD5");
                Str = Str.Substring(8, 16).ToLower();
            }
            return Str;
        }
        /// <summary>
        /// 获得文件的MD5值
        /// </summary>
        /// <param name="FileName">文件的物理路径</param>
        /// <returns>相应的文件唯一确定的字符串,用于检测文件是否被修改</returns>
        public static string MD5GenerateHash(string FileName)
        {
            FileStream fs = File.OpenRead(FileName);
            System.Security.Cryptography.MD5 _md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] by_md5 = _md5.ComputeHash(fs);
            fs.Close();

            // 16 hash bytes become a 24-character Base64 string, the form compared against the
            // server list.
            return System.Convert.ToBase64String(by_md5);
        }

        public DataTable FileMd5()
        {
            DataTable dt = new DataTable();
            dt.TableName = "filemd5";
            dt.Columns.Add("Path", Type.GetType("System.String"));
            dt.Columns.Add("Md5", Type.GetType("System.String"));
            // The Path primary key lets testServer call Rows.Find by relative path.
            dt.PrimaryKey = new System.Data.DataColumn[] { dt.Columns[0] };
            return dt;
        }

        public string GetXML(string url, string encoding)
        {
            try
            {
                // Returns null for an empty url or a non-OK status. Exceptions are rethrown to the
                // caller, where testServer shows them in the list.
                if (!string.IsNullOrEmpty(url))
                {
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                    System.Net.CookieContainer cookies = new System.Net.CookieContainer();
                    request.CookieContainer = cookies;
                    request.UserAgent = "NorvoVio";
                    request.Timeout = 20000;
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));
                        string s = sr.ReadToEnd();
                        sr.Close();
                        response.Close();
                        return s;
                    }
                    else
                    {
                        return null;
                    }

                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void linkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        private void Update_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Set from outside this form. Start clears it before restarting.
            if (CloseExit)
            {
                System.Environment.Exit(0);
            }
        }

        private void RegAsm(int target)
        {
            try
            {
                Process pr = new Process();
                DirectoryInfo dir = new DirectoryInfo(Environment.SystemDirectory);

                // The parent of the system directory gives the Windows folder that holds the
                // framework directories.
                string win = dir.Parent.FullName;

                pr.StartInfo.FileName = win + "\\Microsoft.NET\\Framework" + (target == 64 ? "64" : "") + "\\v2.0.50727\\RegAsm.exe";
                // /codebase registers NorvoVio.dll together with its path in the startup folder.
                pr.StartInfo.Arguments = string.Format("/codebase \"{0}NorvoVio.dll\"", System.Windows.Forms.Application.StartupPath + "\\");

                pr.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pr.ErrorDataReceived += new DataReceivedEventHandler(pr_ErrorDataReceived);

                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.CreateNoWindow = true;
                pr.Start();
                // Output and error are read asynchronously so that the redirected pipes keep
                // draining while WaitForExit blocks. The two registrations therefore run one after
                // the other.
                pr.BeginOutputReadLine();
                pr.BeginErrorReadLine();
                pr.WaitForExit();

                pr.Close();

            }
            catch
            {

            }
        }

        void pr_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {


            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The start button starts disabled and the download link hidden. Load and FormClosed are
        /// wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStartUpdate = new System.Windows.Forms.Button();
            this.lbxFileList = new System.Windows.Forms.ListBox();
            this.totalBar = new System.Windows.Forms.ProgressBar();
            this.fileBar = new System.Windows.Forms.ProgressBar();
            this.labFileSize = new System.Windows.Forms.Label();
            this.labTotalBar = new System.Windows.Forms.Label();
            this.labCBar = new System.Windows.Forms.Label();
            this.labFileName = new System.Windows.Forms.Label();
            this.linkDownload = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // btnStartUpdate
            // 
            this.btnStartUpdate.Enabled = false;
            this.btnStartUpdate.Location = new System.Drawing.Point(377, 194);
            this.btnStartUpdate.Name = "btnStartUpdate";
            this.btnStartUpdate.Size = new System.Drawing.Size(107, 23);
            this.btnStartUpdate.TabIndex = 0;
            this.btnStartUpdate.Text = "start update";
            this.btnStartUpdate.UseVisualStyleBackColor = true;
            this.btnStartUpdate.Click += new System.EventHandler(this.btnStartUpdate_Click);
            // 
            // lbxFileList
            // 
            this.lbxFileList.FormattingEnabled = true;
            this.lbxFileList.ItemHeight = 12;
            this.lbxFileList.Location = new System.Drawing.Point(11, 12);
            this.lbxFileList.Name = "lbxFileList";
            this.lbxFileList.Size = new System.Drawing.Size(473, 88);
            this.lbxFileList.TabIndex = 3;
            // 
            // totalBar
            // 
            this.totalBar.Location = new System.Drawing.Point(68, 109);
            this.totalBar.Name = "totalBar";
            this.totalBar.Size = new System.Drawing.Size(416, 23);
            this.totalBar.TabIndex = 4;
            // 
            // fileBar
            // 
            this.fileBar.Location = new System.Drawing.Point(68, 143);
            this.fileBar.Name = "fileBar";
            this.fileBar.Size = new System.Drawing.Size(416, 23);
            this.fileBar.TabIndex = 5;
            // 
            // labFileSize
            // 
            this.labFileSize.BackColor = System.Drawing.Color.Transparent;
            this.labFileSize.Location = new System.Drawing.Point(390, 170);
            this.labFileSize.Name = "labFileSize";
            this.labFileSize.Size = new System.Drawing.Size(90, 12);
            this.labFileSize.TabIndex = 6;
            this.labFileSize.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labTotalBar
            // 
            this.labTotalBar.BackColor = System.Drawing.Color.Transparent;
            this.labTotalBar.Location = new System.Drawing.Point(13, 115);
            this.labTotalBar.Name = "labTotalBar";
            this.labTotalBar.Size = new System.Drawing.Size(53, 12);
            this.labTotalBar.TabIndex = 7;
            this.labTotalBar.Text = "总进度：";
            this.labTotalBar.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labCBar
            // 
            this.labCBar.BackColor = System.Drawing.Color.Transparent;
            this.labCBar.Location = new System.Drawing.Point(11, 148);
            this.labCBar.Name = "labCBar";
            this.labCBar.Size = new System.Drawing.Size(55, 12);
            this.labCBar.TabIndex = 8;
            this.labCBar.Text = "当前：";
            this.labCBar.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labFileName
            // 
            this.labFileName.AutoSize = true;
            this.labFileName.BackColor = System.Drawing.Color.Transparent;
            this.labFileName.Location = new System.Drawing.Point(70, 171);
            this.labFileName.Name = "labFileName";
            this.labFileName.Size = new System.Drawing.Size(0, 12);
            this.labFileName.TabIndex = 9;
            // 
            // linkDownload
            // 
            this.linkDownload.AutoSize = true;
            this.linkDownload.BackColor = System.Drawing.Color.Transparent;
            this.linkDownload.Location = new System.Drawing.Point(276, 199);
            this.linkDownload.Name = "linkDownload";
            this.linkDownload.Size = new System.Drawing.Size(53, 12);
            this.linkDownload.TabIndex = 10;
            this.linkDownload.TabStop = true;
            this.linkDownload.Text = "download";
            this.linkDownload.Visible = false;
            this.linkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDownload_LinkClicked);
            // 
            // Update
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 251);
            this.Controls.Add(this.linkDownload);
            this.Controls.Add(this.labFileName);
            this.Controls.Add(this.lbxFileList);
            this.Controls.Add(this.labFileSize);
            this.Controls.Add(this.labCBar);
            this.Controls.Add(this.fileBar);
            this.Controls.Add(this.labTotalBar);
            this.Controls.Add(this.totalBar);
            this.Controls.Add(this.btnStartUpdate);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Update";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "update";
            this.TransparencyKey = System.Drawing.Color.FromArgb(192, 200, 207);
            this.Load += new System.EventHandler(this.Update_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Update_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
