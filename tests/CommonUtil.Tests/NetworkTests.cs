using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App.Update;
using Downloads;
using Downloads.Tasks;
using JsonStorage;
using Manifests;
using NetworkTime;
using Newtonsoft.Json.Linq;
using Startup2;
using Strings2;
using WebAccess;
using Xunit;

namespace CommonUtil.Tests
{
    public class NetworkTests
    {
        private static string FreeAddress()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        // Answers `requests` requests on 127.0.0.1 (or stops after 20 s idle): the body is the path
        // and "é", `chunks` times, `delay` ms apart; header X-Path holds the path.
        private static string Serve(int requests, int chunks = 1, int delay = 0)
        {
            string site = FreeAddress();
            var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            new Thread(() =>
            {
                var answers = new List<Thread>();
                for (int i = 0; i < requests; i++)
                {
                    IAsyncResult wait = listener.BeginGetContext(null, null);
                    if (!wait.AsyncWaitHandle.WaitOne(20000))
                        break;
                    HttpListenerContext context = listener.EndGetContext(wait);
                    var answer = new Thread(() =>
                    {
                        string path = context.Request.Url.AbsolutePath;
                        byte[] body = Encoding.UTF8.GetBytes(path + "\u00e9");
                        context.Response.Headers["X-Path"] = path;
                        // Mono's listener, closed with a kept-alive connection open, sends a second empty answer on it.
                        context.Response.KeepAlive = false;
                        context.Response.ContentLength64 = body.Length * chunks;
                        for (int c = 0; c < chunks; c++)
                        {
                            Thread.Sleep(delay);
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.OutputStream.Flush();
                        }
                        context.Response.Close();
                    });
                    answer.Start();
                    answers.Add(answer);
                }
                answers.ForEach(a => a.Join());
                listener.Close();
            }) { IsBackground = true }.Start();
            return site;
        }

        private static UpdateInfo Item(string site, string dir, string name)
        {
            return new UpdateInfo { DownloadUrl = site + name, LocalPath = Path.Combine(dir, name) };
        }

        [Fact]
        public void FetcherReadsHeaderAndPage()
        {
            string site = Serve(3), closed = FreeAddress();
            Assert.Equal("/h", WebFetcher.GetHeaderValue(site + "h", "X-Path"));
            Assert.Null(WebFetcher.GetHeaderValue(site + "h", "X-None"));
            Assert.Equal("/p\u00e9", WebFetcher.DownloadString(site + "p"));
            Assert.Null(WebFetcher.GetHeaderValue(closed, "X-Path"));
            Assert.Null(WebFetcher.DownloadString(closed));
        }

        [Fact]
        public void NetworkTimeWithoutNetworkIsMinValueOrNow()
        {
            DateTime time, before = DateTime.Now;
            Assert.False(NetworkTimeProvider.TryGetNetworkTime(out time));
            Assert.Equal(DateTime.MinValue, time);
            Assert.False(NetworkTimeProvider.lastQuerySucceeded);
            Assert.InRange(NetworkTimeProvider.GetNetworkTimeOrNow(), before, DateTime.Now);
            Assert.InRange(NetworkTimeProvider.GetCachedTime(), before, DateTime.Now);
        }

        [Theory]
        [InlineData("2024-02-29", null, true)]
        [InlineData("29.02.2024", "dd.MM.yyyy", true)]
        [InlineData("2024-2-29", null, false)]
        public void ParseDateTakesOnlyTheExactFormat(string text, string format, bool good)
        {
            Func<DateTime> parse = () => format == null ? NetworkTimeProvider.ParseDate(text) : NetworkTimeProvider.ParseDate(text, format);
            if (good)
                Assert.Equal(new DateTime(2024, 2, 29), parse());
            else
                Assert.Throws<FormatException>(() => parse());
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void DownloaderWritesEachFileAndReportsIt(int count)
        {
            int workers, ports;
            ThreadPool.GetMaxThreads(out workers, out ports);
            string site = Serve(count, 3, 600), dir = IconFileTests.NewFolder();
            List<UpdateInfo> items = Enumerable.Range(0, count).Select(i => Item(site, dir, "f" + i)).ToList();
            var done = new List<DownloadTask>();
            var updates = new List<DownloadTask>();
            var downloader = new FileDownloader();
            downloader.AddCompleted((s, e) => { lock (done) done.Add(e.GetTask()); });
            downloader.AddTaskUpdated((s, t) => { lock (updates) updates.Add(t); });
            try
            {
                if (count == 1)
                    downloader.StartDownload(items[0]);
                else
                    downloader.StartDownloads(items);
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && done.Count < count; Thread.Sleep(20))
                    Application.DoEvents();
            }
            finally
            {
                ThreadPool.SetMaxThreads(workers, ports);
            }

            Assert.Equal(items, done.Select(t => t.GetSource()).OrderBy(i => i.DownloadUrl));
            Assert.All(done, t => Assert.Equal("100" + StringTable.GetString(10274), t.Percent));
            Assert.NotEmpty(updates);
            Assert.All(updates, t => Assert.Contains(t, done));
            foreach (UpdateInfo item in items)
            {
                string part = "/" + Path.GetFileName(item.LocalPath) + "\u00e9";
                Assert.Equal(string.Concat(Enumerable.Repeat(part, 3)), File.ReadAllText(item.LocalPath));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TryDownloadFileKeepsQuietOnABadAddress(bool reachable)
        {
            string path = Path.Combine(IconFileTests.NewFolder(), "t");
            FileDownloader.TryDownloadFile((reachable ? Serve(1) : FreeAddress()) + "t", path);
            Assert.Equal(reachable ? "/t\u00e9" : null, File.Exists(path) ? File.ReadAllText(path) : null);
        }

        [Fact]
        public void UpdateInfoJsonUsesTheFixedNames()
        {
            var item = new UpdateInfo { DownloadLevel = StartupMode.AutoRun, FileName = "f", FileVersion = "1.2", DownloadUrl = "u", Description = "d", LocalPath = "x", CheckUpdate = false };
            JObject json = JObject.Parse(JsonHelper.SerializeToJson(item));
            Assert.Equal(new[] { "DownLoadType", "DownLoadLeve1", "FileName", "FileVersion", "DownLoadUrl", "Description" }, json.Properties().Select(p => p.Name));
            UpdateInfo back = JsonHelper.DeserializeJson<UpdateInfo>(json.ToString());
            Assert.Equal(StartupMode.AutoRun, back.DownloadLevel);
            Assert.Equal("1.2", back.FileVersion);
            Assert.True(back.CheckUpdate);
            Assert.Null(back.LocalPath);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ManifestJsonReadsFilesAndValidDate(bool good)
        {
            string date = good ? StringTable.GetString(6532) : "2024-02-29";
            var manifest = JsonHelper.DeserializeJson<FileManifest>(
                "{\"Files\":[{\"FileName\":\"a\",\"DownLoadUrl\":\"u\"}],\"Message\":{\"Version\":\"2\"},\"ValidDate\":\"" + date + "\",\"ValidPermission\":\"p\"}");
            Assert.Equal("u", manifest.Files.Single().DownloadUrl);
            Assert.True(manifest.Files[0].CheckUpdate);
            Assert.Equal("2", manifest.Message.Version);
            Assert.Equal("p", manifest.ValidPermission);
            Assert.Equal(good ? DateTime.Today : default(DateTime), manifest.ValidDateTime);
            Assert.DoesNotContain("ValidDateTime", JsonHelper.SerializeToJson(manifest));
        }
    }
}
