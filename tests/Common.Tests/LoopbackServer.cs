using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Common.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 and a free port that answers each request with the handler.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread loop;
        public readonly string Url;
        public int Hits;

        public LoopbackServer(Action<HttpListenerContext> handle)
        {
            // Binding to port 0 makes the OS pick a free port; the probe is stopped at once so
            // HttpListener can take that port for Url.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = new Thread(() =>
            {
                // After Dispose stops the listener, GetContext throws, the catch swallows it, and
                // IsListening turns false to end the loop.
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        // The count is raised before the handler runs and with Interlocked,
                        // because tests read Hits from another thread.
                        Interlocked.Increment(ref Hits);
                        handle(context);
                        // The loop closes each response, so handlers only write the body.
                        context.Response.Close();
                    }
                    catch { }
                }
            }) { IsBackground = true };
            loop.Start();
        }

        public static void Reply(HttpListenerContext context, string text)
        {
            Reply(context, Encoding.UTF8.GetBytes(text));
        }

        public static void Reply(HttpListenerContext context, byte[] body)
        {
            // The length is set before any body byte is written, so the response is sent with a
            // Content-Length header rather than chunked.
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
            // Waits until the loop thread has left GetContext and exited.
            loop.Join();
        }
    }
}
