/*
 * Tests TimeU.GetServerTime and DateTimeServerU.SyncTime against DateServer, a loopback proxy that
 * puts a fixed Date header on its replies. Requests that go through HttpClient's default proxy, as
 * the stub WWW's do, reach it without any real network. Disposing it restores the previous proxy.
 * Answers arrive on other threads, so tests wait with RunUntil, sleeping between frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Melmera.Tests
{
    /// <summary>
    /// A proxy on loopback that .NET's proxy setting points at while it lives: it answers every GET
    /// with its date, refuses CONNECT, and drops requests for hosts named "silent".
    /// </summary>
    sealed class DateServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back below for the proxy address.
        /// </summary>
        readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        readonly IWebProxy m_previous = HttpClient.DefaultProxy;
        readonly DateTime m_date;
        public readonly List<string> requests = new List<string>();

        public DateServer(DateTime date)
        {
            m_date = date;
            m_listener.Start();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port);
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await m_listener.AcceptTcpClientAsync();
                    // Each connection is answered on its own task, so the loop can accept the next
                    // one.
                    _ = Task.Run(() => Answer(client));
                }
            });
        }

        void Answer(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // Through a proxy, the request line carries the full URL, so the host name can be
                // found in it.
                string line = reader.ReadLine();
                lock (requests) requests.Add(line);
                // Reads past the headers, up to the blank line that ends them.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                // Returning without a reply closes the connection as client is disposed, so the
                // request fails.
                if (line.Contains("silent")) return;
                // Format R writes the RFC 1123 form an HTTP Date header uses. CONNECT, which asks
                // for a tunnel, is refused.
                string head = line.StartsWith("CONNECT") ? "HTTP/1.1 403 Forbidden\r\n" : "HTTP/1.1 200 OK\r\nDate: " + m_date.ToString("R") + "\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head + "Content-Length: 0\r\nConnection: close\r\n\r\n"));
            }
        }

        public void Dispose()
        {
            m_listener.Stop();
            HttpClient.DefaultProxy = m_previous;
        }
    }

    public class ServerTimeTests : World
    {
        /// <summary>
        /// Its kind is Utc, so it compares equal to the parsed date once that is turned to
        /// universal time.
        /// </summary>
        static readonly DateTime Served = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);

        [Fact]
        public void GetServerTimeGivesTheDateOfTheFirstUrlThatAnswersElseFailure()
        {
            using (new DateServer(Served))
            {
                var host = new GameObject().AddComponent<Host>();
                ServerTimeResponse? got = null;

                // The silent URL fails first, so the result comes from the second URL.
                TimeU.GetServerTime(host, r => got = r, "http://silent.test/", "http://time.test/");
                RunUntil(() => got.HasValue, sleepMilliseconds: 5);
                Assert.True(got.Value.success);
                Assert.Equal(Served, got.Value.date.ToUniversalTime());

                got = null;
                TimeU.GetServerTime(host, r => got = r, "http://silent.test/");
                RunUntil(() => got.HasValue, sleepMilliseconds: 5);
                Assert.False(got.Value.success);
            }
        }

        [Fact]
        public void SyncTimeRefusesASecondSyncThenCountsFromTheServerDate()
        {
            using (var server = new DateServer(Served))
            {
                var host = new GameObject().AddComponent<Host>();
                DateTimeServerU.SyncTime(host);
                Assert.True(DateTimeServerU.syncing);
                // A second call while one is running is refused.
                DateTimeServerU.SyncTime(host);
                RunUntil(() => DateTimeServerU.synced, sleepMilliseconds: 5);
                Assert.False(DateTimeServerU.syncing);

                Run(50);
                // The expected extra second matches 50 frames of 0.02 s, counted from the served
                // date.
                Assert.Equal(Served.AddSeconds(1), DateTimeServerU.UtcNow, TimeSpan.FromSeconds(0.1));
                Assert.Equal(2, server.requests.Count);
            }
        }
    }
}
