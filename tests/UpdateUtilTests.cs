/*
 * Tests UpdateUtil.CheckForUpdate against a one-shot local HTTP server that returns a version
 * body. Each case first assigns the static UpdateUtil.Settings, because that shared state is where
 * the call gets its URL.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PelroTix.ResourcesStatisticsPlugin.Models;
using PelroTix.ResourcesStatisticsPlugin.Models.Updating;
using Xunit;

namespace PelroTix.ResourcesStatisticsPlugin.Tests
{
    public class UpdateUtilTests
    {
        /// <summary>
        /// Serves the body once from an HttpListener on this machine and returns its URL.
        /// </summary>
        private static string Serve(string body)
        {
            // Binding to port 0 lets the OS pick a free loopback port, which is then released so
            // HttpListener can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            // The background task answers exactly one request and then closes the listener, so
            // each URL serves one call.
            Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Close();
            });
            return string.Format("http://127.0.0.1:{0}/version.txt", port);
        }

        [Fact]
        public async Task OlderOrSameVersionGivesFalse()
        {
            var current = typeof(Plugin).Assembly.GetName().Version;
            // The second answer repeats the plugin's own major.minor.build, with CRLF and trailing
            // notes, to test a same-version reply.
            foreach (var answer in new[] { "0.0.1\n", string.Format("{0}.{1}.{2}\r\nnotes\n", current.Major, current.Minor, current.Build) })
            {
                UpdateUtil.Settings = new Settings() { UpdateCheckUrl = Serve(answer) };
                Assert.False(await UpdateUtil.CheckForUpdate());
            }
        }

        [Fact]
        public async Task NoUrlOrNoVersionThrows()
        {
            UpdateUtil.Settings = new Settings();
            // An empty Settings has no UpdateCheckUrl.
            await Assert.ThrowsAsync<InvalidOperationException>(() => UpdateUtil.CheckForUpdate());

            UpdateUtil.Settings = new Settings() { UpdateCheckUrl = Serve("latest\n") };
            // ThrowsAnyAsync also accepts types derived from ArgumentException when the body is
            // not a version.
            await Assert.ThrowsAnyAsync<ArgumentException>(() => UpdateUtil.CheckForUpdate());
        }
    }
}
