/*
 * Exercises the updater end to end against a local HTTP file server built on HttpListener. The
 * constructor creates srv and inst under a temp root and writes inst/Config.ini pointing at a free
 * loopback port. It then switches the current directory to inst and points XDG_CONFIG_HOME at
 * root/cfg, so downloads land under cfg/RalrorioTest/Updates. Publish places files and their MD5
 * list in srv, and Serve answers requests from that folder. Dispose kills leftover updater
 * processes found through /proc, restores the environment and deletes the root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Ralrorio.Update;
using Ralrorio.Update.Component;
using Xunit;

namespace Ralrorio.Tests
{
    // 这些测试改动进程的当前目录与 XDG_CONFIG_HOME（Mono 的 ApplicationData），不与其他测试并行
    [CollectionDefinition("Update", DisableParallelization = true)]
    public class UpdateCollection
    {
    }

    // 升级服务器是 127.0.0.1 上的一个文件夹（srv）；已安装的程序在 inst（当前目录，含 Config.ini）
    [Collection("Update")]
    public sealed class UpdateTests : IDisposable
    {
        // Configs 在第一次使用时记下当前目录，所以各测试共用同一个目录
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "ralrorio-update-" + Guid.NewGuid().ToString("N"));
        private static readonly string Srv = Path.Combine(Root, "srv");
        private static readonly string Inst = Path.Combine(Root, "inst");
        private static readonly string Updates = Path.Combine(Root, "cfg", "RalrorioTest", "Updates");

        private readonly string _oldDirectory = Environment.CurrentDirectory;
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly HttpListener _server = new HttpListener();

        public UpdateTests()
        {
            Directory.CreateDirectory(Srv);
            Directory.CreateDirectory(Inst);
            var url = "http://127.0.0.1:" + FreePort() + "/";
            File.WriteAllText(Path.Combine(Inst, "Config.ini"), "[CONFIG]\n_URL=" + url + "\n_FILENAME=filelist\n_STORAGENAME=RalrorioTest\n");
            Environment.CurrentDirectory = Inst;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "cfg"));
            _server.Prefixes.Add(url);
            _server.Start();
            // Serve blocks in GetContext, so it runs on a background thread that cannot keep the
            // test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Killed first, so no updater is still writing into Root when it is deleted below.
            UpdaterProcesses().ForEach(updater => updater.Kill());
            // Closing the listener makes the pending GetContext throw, which ends the Serve loop.
            _server.Close();
            Environment.CurrentDirectory = _oldDirectory;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            // Root is shared by all tests, so each constructor recreates srv and inst after this
            // delete.
            Directory.Delete(Root, true);
        }

        [Fact]
        public void DoCheck_ChangedFile_StartsTheUpdaterThatInstallsItAndRestarts()
        {
            // 几百 KB 的文件：下载进度要更新界面几百次
            var big = new string('n', 300 * 1024);
            // a.txt differs from the installed "old" and sub/b.txt is not installed yet, so both
            // need updating.
            Publish("a.txt", big, "sub/b.txt", "b");
            File.WriteAllText(Path.Combine(Inst, "a.txt"), "old");
            var post = Path.Combine(Root, "post.sh");
            File.WriteAllText(post, "#!/bin/sh\ntouch '" + Root + "/restarted'\n");
            // The script touches Root/restarted, and that file appearing is the sign that the
            // restart step ran; it is made executable so it can be run directly.
            Process.Start("chmod", "+x " + post).WaitForExit();

            // True means an update was found. The server's filelist is then expected in Updates,
            // while the install itself runs in a separate updater process.
            Assert.True(new CheckUpdate().DoCheck("", post));

            Assert.Equal(File.ReadAllText(Path.Combine(Srv, "filelist")), File.ReadAllText(Path.Combine(Updates, "filelist")));
            // Waits up to 300 × 100 ms = 30 s for the post script to run.
            for (var i = 0; i < 300 && !File.Exists(Path.Combine(Root, "restarted")); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(Root, "restarted")));
            Assert.Equal(big, File.ReadAllText(Path.Combine(Inst, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(Inst, "sub", "b.txt")));
            Assert.All(UpdaterProcesses(), updater => Assert.True(updater.WaitForExit(10000)));
        }

        [Fact]
        public void DoCheck_InstalledFilesMatch_NeedsNoUpdate()
        {
            Publish("a.txt", "same");
            File.WriteAllText(Path.Combine(Inst, "a.txt"), "same");

            Assert.False(new CheckUpdate().DoCheck("", ""));
        }

        [Fact]
        public void DoCheck_ServerUnreachable_NeedsNoUpdate()
        {
            // With the listener closed nothing answers on the port, and DoCheck must report no
            // update rather than fail.
            _server.Close();

            Assert.False(new CheckUpdate().DoCheck("", ""));
        }

        [Theory]
        [InlineData("new", true)]
        [InlineData("tampered", false)]
        public void Updater_ChecksDownloadedFilesAgainstTheHashList(string downloaded, bool accepted)
        {
            Publish("a.txt", "new");
            // Sets up a finished download: the hash list in Updates and the file in Updates/today,
            // whose path keeps a trailing slash.
            File.Copy(Path.Combine(Srv, "filelist"), Path.Combine(Directory.CreateDirectory(Updates).FullName, "filelist"));
            var download = Directory.CreateDirectory(Path.Combine(Updates, "today")).FullName + "/";
            File.WriteAllText(download + "a.txt", downloaded);

            using (var form = new DownloadForm())
            {
                // The private fields are set by reflection so that CheckDownloadFile runs without
                // the form downloading anything.
                typeof(DownloadForm).GetField("_downloadFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, "a.txt");
                typeof(DownloadForm).GetField("_tempDownloadFolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, download);

                // "new" matches the published MD5 and is accepted; "tampered" does not and is
                // rejected.
                Assert.Equal(accepted, (bool) typeof(DownloadForm).GetMethod("CheckDownloadFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null));
            }
        }

        // 把文件放到服务器上，并写出文件清单 filelist（Config.ini 的 _FILENAME，每行 相对路径:md5）
        private static void Publish(params string[] nameAndText)
        {
            // Arguments come as name, text pairs; an odd count throws IndexOutOfRangeException at
            // nameAndText[i + 1].
            var list = "";
            for (var i = 0; i < nameAndText.Length; i += 2)
            {
                var path = Path.Combine(Srv, nameAndText[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, nameAndText[i + 1]);
                list += nameAndText[i] + ":" + HashHelper.ComputeMD5(path) + "\n";
            }
            File.WriteAllText(Path.Combine(Srv, "filelist"), list);
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var context = _server.GetContext();
                    // The URL path, without its leading slash, is read relative to srv; a missing
                    // file gets a 404 with no body.
                    var path = Path.Combine(Srv, context.Request.Url.AbsolutePath.TrimStart('/'));
                    if (File.Exists(path))
                    {
                        var bytes = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = bytes.Length;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // 服务器已关闭
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Binding to port 0 gets a free port from the system, and stopping the listener leaves
            // that port for HttpListener.
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // 本测试启动的更新程序：命令行中带有本测试的目录
        private static List<Process> UpdaterProcesses()
        {
            var updaters = new List<Process>();
            // Linux only: each numeric /proc entry is a process, and its cmdline file holds its
            // arguments.
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    // Entries that are not processes, or processes that exit meanwhile, throw on
                    // reading or parsing and are skipped.
                    if (File.ReadAllText(dir + "/cmdline").Contains("|destinationFolder|" + Inst))
                        updaters.Add(Process.GetProcessById(int.Parse(Path.GetFileName(dir))));
                }
                catch (Exception)
                {
                    // 不是进程，或进程已退出
                }
            }
            return updaters;
        }
    }
}
