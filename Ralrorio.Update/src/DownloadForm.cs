/*
 * Runs an update behind a small progress window. On load it starts a background worker that reads
 * '|'-separated key/value pairs from the command line and ends a named process. The worker then
 * downloads each comma-separated file into a dated temporary folder, checks each against an MD5
 * list, copies the tree to the destination folder and starts an optional executable. The work runs
 * off the UI thread, so every control change goes through Invoke, directly or via SetLabel,
 * AskAgain and Bytesdownloaded. Fields filled by PreDownload and TraversalFolder are read by later
 * steps, so that order must hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;

namespace Ralrorio.Update
{
    public class DownloadForm : Form
    {
        private delegate void SetLabelCallback(Label label, string text);

        private IContainer components;

        private ProgressBar progressBar;
        private Label labelDownInfo;
        private Label line2;
        /// <summary>
        /// Built from roaming AppData and Configs.StorageName when the form is constructed. It also
        /// holds the hash list file that CheckDownloadFile reads.
        /// </summary>
        private readonly string _updateFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Configs.StorageName + "\\Updates\\";
        private string _destinationFolder = string.Empty;
        private string _downloadFile = string.Empty;
        private string _postProcessCommand = string.Empty;
        private string _postProcessExe = string.Empty;
        private string _processToKill = string.Empty;
        private string _tempDownloadFolder = string.Empty;
        private string _url = string.Empty;
        /// <summary>
        /// Starts true, so Load always launches the worker. UnpackCommandLine sets it to false when
        /// the command line has no '|', and then all download work is skipped.
        /// </summary>
        private bool _called = true;

        /// <summary>
        /// Keyed by path relative to the temporary folder, with '/' separators. _currentHash holds
        /// the MD5 of each downloaded file and _fileHash the expected values from the list. Both
        /// are filled with Add, so keys must be unique.
        /// </summary>
        private readonly Dictionary<string, string> _currentHash = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _fileHash = new Dictionary<string, string>();

        public DownloadForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When called from the worker thread, it re-enters itself through Invoke, so the text is
        /// always set on the thread that owns the label. Invoke blocks until that is done.
        /// </summary>
        public void SetLabel(Label label, string text)
        {
            if (label.InvokeRequired)
            {
                var d = new SetLabelCallback(SetLabel);
                label.Invoke(d, new object[] {label, text});
            }
            else
            {
                label.Text = text;
                label.Refresh();
                Invalidate();
            }
        }

        /// <summary>
        /// Hides, then shows, the form in the normal state and starts the worker. The handler
        /// returns at once and leaves all the work to BackgroundWorker.
        /// </summary>
        private void DownloadForm_Load(object sender, EventArgs e)
        {
            Hide();
            if (_called)
            {
                WindowState = FormWindowState.Normal;
                Show();

                var backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork -= BackgroundWorker;
                backgroundWorker.DoWork += BackgroundWorker;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// PreDownload must come first, because it fills the folder and command-line fields that
        /// every later step reads.
        /// </summary>
        private void BackgroundWorker(object sender, DoWorkEventArgs e)
        {
            //接收参数  预处理
            PreDownload();

            //杀进程
            if (_called)
            {
                Invoke((MethodInvoker) delegate
                {
                    WindowState = FormWindowState.Normal;
                    Show();
                });
                SetLabel(labelDownInfo, "关闭" + _processToKill);
                Thread.Sleep(500);

                try
                {
                    // Ends every process whose name equals the given name exactly and ignores any
                    // failure, so files that process holds can be overwritten during the copy.
                    foreach (var p in Process.GetProcesses())
                    {
                        if (p.ProcessName == _processToKill)
                            p.Kill();
                    }
                }
                catch (Exception)
                {
                }

                bool flag;
                WebData.BytesDownloaded += Bytesdownloaded;
                // Downloads stop at the first failure. Blank entries, such as the one after a
                // trailing comma, are skipped. If there is no non-blank entry, the flag stays
                // true.
                var downFiles = _downloadFile.Split(',');
                flag = true;
                foreach (var s in downFiles)
                {
                    if (s.Trim() != string.Empty)
                    {
                        flag = WebData.DownloadFromWeb(_url, s, _tempDownloadFolder);
                        if (!flag)
                            break;
                    }
                }

                if (flag)
                {
                    Thread.Sleep(500);
                    SetLabel(labelDownInfo, "校验文件...");
                    if (CheckDownloadFile())
                    {
                        SetLabel(labelDownInfo, "拷贝文件...");
                        Thread.Sleep(500);
                        DoCopyAndRestart();
                    }
                    else
                    {
                        // On Yes, the executable is launched only if postProcess was given. On No,
                        // or with no executable, the worker falls through to closing.
                        if (AskAgain("文件校验失败，是否重新下载？") == DialogResult.Yes && _postProcessExe != string.Empty)
                        {
                            PostDownload();
                        }
                    }
                }
            }

            // Close must run on the UI thread, and it is reached on every path, including when
            // _called is false.
            Invoke((MethodInvoker) Close);
        }

        /// <summary>
        /// 在界面线程上隐藏窗体，问用户是否重试
        /// </summary>
        private DialogResult AskAgain(string text)
        {
            // Invoke blocks the worker until the user answers. The answer comes back as object,
            // hence the cast.
            return (DialogResult) Invoke(new Func<DialogResult>(() =>
            {
                Hide();
                return MessageBox.Show(text, "更新失败", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
            }));
        }

        /// <summary>
        /// Copy failures, and failures to start the post-process, are caught. Each Yes answer
        /// retries the whole copy recursively, and No ends the method with nothing started.
        /// </summary>
        private void DoCopyAndRestart()
        {
            try
            {
                CopyFiles();

                Thread.Sleep(1000);
                if (_postProcessExe != string.Empty)
                {
                    PostDownload();
                }
            }
            catch (Exception)
            {
                if (AskAgain("拷贝文件失败，是否重新拷贝？") == DialogResult.Yes)
                {
                    DoCopyAndRestart();
                }
            }
        }

        /// <summary>
        /// Joins all arguments with no separator, then splits on '|'. Element 0 is whatever
        /// precedes the first '|', so keys sit at odd indexes with their values right after. For
        /// example, "upd.exe|URL|u/|downloadFile|a.zip" sets _url to "u/" and _downloadFile to
        /// "a.zip". Repeated command keys accumulate as " /x /y", while other repeated keys keep
        /// the last value.
        /// </summary>
        private void UnpackCommandLine()
        {
            var cl = Environment.GetCommandLineArgs().Aggregate(string.Empty, (current, arg) => current + arg);
            if (cl.IndexOf('|') == -1)
            {
                _called = false;
                MessageBox.Show("禁止手动启动更新程序", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }

            var commandLine = cl.Split('|');

            for (var i = 1; i < commandLine.GetLength(0); i++, i++)
            {
                if (commandLine[i] == "downloadFile")
                {
                    _downloadFile = commandLine[i + 1];
                }
                if (commandLine[i] == "URL")
                {
                    _url = commandLine[i + 1];
                }
                if (commandLine[i] == "destinationFolder")
                {
                    _destinationFolder = commandLine[i + 1];
                }
                if (commandLine[i] == "processToEnd")
                {
                    _processToKill = commandLine[i + 1];
                }
                if (commandLine[i] == "postProcess")
                {
                    _postProcessExe = commandLine[i + 1];
                }
                if (commandLine[i] == "command")
                {
                    _postProcessCommand = _postProcessCommand + " /" + commandLine[i + 1];
                }
            }
        }

        /// <summary>
        /// Extracts every entry with DotNetZip and swallows any error.
        /// </summary>
        private void UnZip(string file, string unZipTo)
        {
            try
            {
                using (var zip1 = ZipFile.Read(file))
                {
                    zip1.ExtractAll(unZipTo);
                }
            }
            catch (Exception)
            {
            }
        }

        private void PreDownload()
        {
            if (!Directory.Exists(_updateFolder))
            {
                Directory.CreateDirectory(_updateFolder);
            }

            // The folder is named with the local date as eight digits in yyyyMMdd form. Any folder
            // left by an earlier run that day is deleted with its contents first.
            _tempDownloadFolder = _updateFolder + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "\\";
            if (Directory.Exists(_tempDownloadFolder))
            {
                Directory.Delete(_tempDownloadFolder, true);
            }
            Directory.CreateDirectory(_tempDownloadFolder);

            // Runs after the folders are prepared, so they exist even when the program was started
            // without arguments.
            UnpackCommandLine();

            TopMost = true;
        }

        private void PostDownload()
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = _postProcessExe,
                Arguments = _postProcessCommand
            });
        }

        private void WrapUp()
        {
            if (Directory.Exists(_tempDownloadFolder))
            {
                Directory.Delete(_tempDownloadFolder, true);
            }
        }

        private void CopyFiles()
        {
            CopyFile(_tempDownloadFolder, _destinationFolder);
        }

        /// <summary>
        /// Mirrors sourcePath into objPath recursively, creating folders as they are reached and
        /// overwriting existing files. Each name is the last segment after splitting on '\' or '/'.
        /// </summary>
        public void CopyFile(string sourcePath, string objPath)
        {
            if (!Directory.Exists(objPath))
            {
                Directory.CreateDirectory(objPath);
            }

            var fileList = Directory.GetFiles(sourcePath);

            foreach (var t in fileList)
            {
                var objFile = t.Split('\\', '/');
                File.Copy(t, objPath + "\\" + objFile[objFile.Length - 1], true);
            }

            var dirList = Directory.GetDirectories(sourcePath);
            foreach (var t in dirList)
            {
                var dirItem = t.Split('\\', '/');
                CopyFile(t, objPath + "\\" + dirItem[dirItem.Length - 1]);
            }
        }

        /// <summary>
        /// Treats Downloaded as an increment, while each report's Total resets Maximum. For Total
        /// 3000 and chunks of 1024, 1024 and 952, the bar reaches 3000. The last report carries
        /// 3000, which would pass Maximum, so it only switches to the finished label.
        /// </summary>
        private void Bytesdownloaded(ByteArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new BytesDownloadedEventHandler(Bytesdownloaded), args);
                return;
            }
            progressBar.Maximum = args.Total;
            if (progressBar.Value + args.Downloaded <= progressBar.Maximum)
            {
                progressBar.Value += args.Downloaded;
                SetLabel(labelDownInfo, "下载更新中...");
            }
            else
            {
                SetLabel(labelDownInfo, "下载完毕");
            }
            progressBar.Refresh();
            Invalidate();
        }

        /// <summary>
        /// Reads the list from the Updates folder, not the dated one. Only lines with exactly one
        /// colon, "path:hash", are used. A download passes only if every listed name has both a
        /// computed and an expected hash and the two strings are equal, so the list must use
        /// lowercase hex to match ComputeMD5.
        /// </summary>
        private bool CheckDownloadFile()
        {
            var infoList = PopulateInfoFromWeb(Configs.FileName, _updateFolder, 0);
            foreach (var item in infoList)
            {
                var inlist = item.Split(':');
                if (inlist.Length == 2)
                    _fileHash.Add(inlist[0], inlist[1]);
            }

            TraversalFolder(_tempDownloadFolder);

            var downFiles = _downloadFile.Split(',');
            foreach (var s in downFiles)
            {
                if (s.Trim() == string.Empty)
                    continue;
                if (!_currentHash.ContainsKey(s) || !_fileHash.ContainsKey(s))
                    return false;
                if (_currentHash[s] != _fileHash[s])
                    return false;
            }
            return true;
        }

        private void TraversalFolder(string path)
        {
            var directory = new DirectoryInfo(path);//根目录下的文件添加到dic里面.
            var files = directory.GetFiles();
            foreach (var file in files)
            {
                // Cuts the temporary-folder prefix and turns '\' into '/', so temp\bin\a.dll
                // becomes bin/a.dll, matching download names written with '/'.
                var subPath = file.FullName.Substring(_tempDownloadFolder.Length).Replace('\\', '/');
                _currentHash.Add(subPath, HashHelper.ComputeMD5(file.FullName));
            }

            //遍历文件夹添加到dic中
            var directories = directory.GetDirectories();
            foreach (var directoryInfo in directories)
            {
                // Folders named Updates are skipped at any depth.
                if (directoryInfo.Name == "Updates")
                {
                    continue;
                }
                TraversalFolder(directoryInfo.FullName);
            }
        }

        /// <summary>
        /// Returns the lines from index line onward. Any read error gives an empty list, and
        /// CheckDownloadFile then fails on the first non-blank download name.
        /// </summary>
        private static List<string> PopulateInfoFromWeb(string versionFile, string resourceDownloadFolder, int line)
        {
            var infolist = new List<string>();
            try
            {
                string[] text = File.ReadAllLines(resourceDownloadFolder + versionFile);
                for (var i = line; i < text.Length; i++)
                {
                    infolist.Add(text[i]);
                }
            }
            catch (Exception)
            {
            }
            return infolist;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadForm));
            progressBar = new System.Windows.Forms.ProgressBar();
            labelDownInfo = new System.Windows.Forms.Label();
            line2 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(15, 64);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(307, 20);
            progressBar.TabIndex = 0;
            // 
            // labelDownInfo
            // 
            labelDownInfo.AutoSize = true;
            labelDownInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelDownInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            labelDownInfo.Location = new System.Drawing.Point(12, 8);
            labelDownInfo.Name = "labelDownInfo";
            labelDownInfo.Size = new System.Drawing.Size(11, 16);
            labelDownInfo.TabIndex = 3;
            labelDownInfo.Text = " ";
            // 
            // line2
            // 
            line2.AutoSize = true;
            line2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            line2.Location = new System.Drawing.Point(0, 8);
            line2.Name = "line2";
            line2.Size = new System.Drawing.Size(0, 16);
            line2.TabIndex = 4;
            // 
            // DownloadForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.ControlLight;
            ClientSize = new System.Drawing.Size(334, 96);
            ControlBox = false;
            Controls.Add(line2);
            Controls.Add(labelDownInfo);
            Controls.Add(progressBar);
            ForeColor = System.Drawing.SystemColors.ControlLight;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "DownloadForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "融艺宝--下载更新(请不要关闭)";
            Load += DownloadForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Holds one progress report. WebData sets Downloaded to the latest chunk's size, not a running
    /// sum, except in the last report, where it equals Total.
    /// </summary>
    public class ByteArgs : EventArgs
    {
        public int Downloaded { get; set; }

        public int Total { get; set; }
    }
}
