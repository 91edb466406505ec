/*
 * Exercises the NewC HTTP helpers against local servers: GET with cookies, POST forms, retried
 * downloads, redirect lookups, remembered length queries, and image fetching, cutting and
 * encoding. Most tests use LoopbackServer with a per-request handler that inspects the request and
 * writes the reply. The download test drives a raw TcpListener instead, so that it can send a
 * broken chunked body on chosen connections.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Common.Tests
{
    public class HttpTests
    {
        [Fact]
        public void GetHttpSendsCookiesWithoutPathAndReturnsBody()
        {
            // The handler sets this before it replies, so it already holds the header by the time
            // GET_HTTP has returned.
            string cookies = null;
            using (var server = new LoopbackServer(c => { cookies = c.Request.Headers["Cookie"]; LoopbackServer.Reply(c, "body:" + c.Request.Url.Query); }))
            {
                Assert.Equal("body:?q=1", NewC.GET_HTTP(server.Url + "get?q=1", "a=1; path=/; b=2"));
            }
            // The path attribute in the cookie string is dropped: "a=1; path=/; b=2" arrives as
            // just a=1 and b=2.
            Assert.Equal(new[] { "a=1", "b=2" }, Array.ConvertAll(cookies.Split(';'), s => s.Trim()));
        }

        [Fact]
        public void GetHttpGivesErrorTextOnlyWhenAsked()
        {
            Assert.Equal("", NewC.GET_HTTP("not a url"));
            Assert.StartsWith("error://GET_HTTP", NewC.GET_HTTP("not a url", "", true));
        }

        [Fact]
        public void PostHttpSendsTheFormAndReturnsTheAnswer()
        {
            // The handler echoes the method and the raw request body, so the assert shows the form
            // went out unchanged as a POST body.
            using (var server = new LoopbackServer(c => LoopbackServer.Reply(c, c.Request.HttpMethod + " " + new StreamReader(c.Request.InputStream).ReadToEnd())))
            {
                Assert.Equal("POST a=1&b=2", NewC.POST_HTTP(server.Url + "post", "a=1&b=2", "s=1", false));
            }
        }

        [Fact]
        public void DownFileRetriesUntilTheServerAnswers()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "f.bin");
            // The first two answers break off inside the body, after the temporary file is opened.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int calls = 0;
            var serve = new Thread(() =>
            {
                while (calls < 3)
                {
                    using (var client = listener.AcceptSocket())
                    {
                        client.Receive(new byte[4096]);
                        // Calls 1 and 2 send one 10-byte chunk (size A in hex) and then ZZ where
                        // the next chunk size belongs. Call 3 sends a complete 7-byte body.
                        string rest = ++calls <= 2 ? "Transfer-Encoding: chunked\r\n\r\nA\r\n0123456789\r\nZZ\r\n" : "Content-Length: 7\r\n\r\ncontent";
                        client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\n" + rest));
                        // Shutting down the sending side and then draining until the client closes
                        // lets the client read the whole reply before the socket is disposed.
                        client.Shutdown(SocketShutdown.Send);
                        while (client.Receive(new byte[4096]) > 0) { }
                    }
                }
            }) { IsBackground = true };
            serve.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/file";

            // Both DownFile calls share the three connections the server thread waits for. The
            // first call fails and leaves no file, and the second ends with the intact body. Join
            // then confirms that all three connections were made.
            NewC.DownFile(url, path, 0);
            Assert.False(File.Exists(path));

            NewC.DownFile(url, path, 1);
            Assert.Equal("content", File.ReadAllText(path));
            // No .temp file is left beside the finished download.
            Assert.False(File.Exists(path + ".temp"));
            Assert.True(serve.Join(5000));
            listener.Stop();
        }

        [Fact]
        public void Get302UrlReadsTheLocation()
        {
            using (var server = new LoopbackServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/moved")
                {
                    c.Response.StatusCode = 302;
                    c.Response.RedirectLocation = "http://127.0.0.1/target";
                }
            }))
            {
                Assert.Equal("http://127.0.0.1/target", NewC.Get302Url(server.Url + "moved"));
                // Any path other than /moved gets the handler's default answer with no Location,
                // which yields "".
                Assert.Equal("", NewC.Get302Url(server.Url + "here"));
            }
        }

        [Fact]
        public void GetFileLengthAsksOncePerPath()
        {
            using (var server = new LoopbackServer(c => LoopbackServer.Reply(c, new byte[1234])))
            {
                // The GUID in the path keeps this URL apart from any length remembered earlier.
                string url = server.Url + "len/" + Guid.NewGuid().ToString("N");
                Assert.Equal(1234, NewC.GetFileLength(url));
                Assert.Equal(1234, NewC.GetFileLength(url + "?again"));
                // The second call differs only in its query, yet the server saw one request, so
                // the length is remembered per path.
                Assert.Equal(1, server.Hits);
            }
            // Nothing listens on port 1 here, so the failed request gives 0.
            Assert.Equal(0, NewC.GetFileLength("http://127.0.0.1:1/none"));
        }

        [Fact]
        public void ImagesAreFetchedCutAndEncoded()
        {
            byte[] png;
            using (var source = new Bitmap(40, 20))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(source)) g.Clear(Color.Red);
                source.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            using (var server = new LoopbackServer(c => LoopbackServer.Reply(c, png)))
            {
                // Points the configured Host header at the loopback server before the images are
                // fetched.
                PublicConfig.HTTP_Header_Host = new Uri(server.Url).Authority;
                Bitmap plain = NewC.GetBytesImage(server.Url + "a.png");
                Assert.Equal(new Size(40, 20), plain.Size);
                Assert.Equal(255, plain.GetPixel(0, 0).A);

                // With true, the image is cut to an ellipse: the corner (0,0) becomes fully
                // transparent while the centre (20,10) keeps its red.
                Bitmap ellipse = NewC.GetBytesImage(server.Url + "a.png", true);
                Assert.Equal(0, ellipse.GetPixel(0, 0).A);
                Assert.Equal(Color.Red.ToArgb(), ellipse.GetPixel(20, 10).ToArgb());

                // GetFileImage writes into TempDir, so that folder is created first.
                Directory.CreateDirectory(PublicConfig.TempDir);
                string saved = NewC.GetFileImage(server.Url + "a.png", true);
                using (var fromFile = new Bitmap(saved))
                {
                    Assert.Equal(0, fromFile.GetPixel(0, 0).A);
                }

                byte[] jpeg = Convert.FromBase64String(NewC.GetBase64FromImage(plain));
                // FF D8 is the JPEG start-of-image marker, so the Base64 text holds JPEG data even
                // though the source was a PNG.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
            }
        }
    }
}
