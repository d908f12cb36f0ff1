using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using PrineMex.BL.Echo.Enums;
using PrineMex.BL.Echo.Exceptions;
using PrineMex.Logging;

namespace PrineMex.BL.HTTP
{
    /// <summary>
    /// The service's listener on its port for the agents and the status pages: HTTPS, or plain HTTP (the fallback)
    /// when EnableServicePortOnHttp is set or HTTPS cannot be had on the port. Its threads hand each request to
    /// ProcessRequest until it is disposed.
    /// </summary>
    public sealed class HttpsServer : IDisposable
    {
        private readonly IScanConfig scanConfig;
        private readonly int port;
        private readonly int threads;
        private HttpListener listener;

        public HttpsServer(IScanConfig scanConfig, int port, int threads)
        {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.port = port;
            this.threads = threads;
        }

        public event Action<HttpListenerContext> ProcessRequest;

        public bool IsFallback { get; private set; }

        public void Start()
        {
            if (!scanConfig.EnableServicePortOnHttp)
            {
                try
                {
                    listener = Listen("https");
                }
                catch (HttpListenerException ex)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Warn, $"No HTTPS listener on port {port}: {ex.Message}");
                }
            }

            if (listener == null)
            {
                IsFallback = true;
                listener = Listen("http");
            }

            Logger.LogSection(LogSection.Starting, LogLevel.Info, $"Listening on {listener.Prefixes.First()}");
            for (var i = 0; i < threads; i++)
            {
                new Thread(Serve) { IsBackground = true, Name = "Listener" + i }.Start();
            }
        }

        public void Dispose() => listener?.Close();

        private HttpListener Listen(string scheme)
        {
            var http = new HttpListener();
            http.Prefixes.Add($"{scheme}://+:{port}/");
            http.Start();
            return http;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }

                try
                {
                    ProcessRequest?.Invoke(context);
                }
                catch (HandleRequestError)
                {
                }
            }
        }
    }
}

namespace PrineMex.BL.Echo.Comm
{
    /// <summary>
    /// The listener's answers to the agents: the parameters and files as the parts of a multipart/form-data body,
    /// as their requests come.
    /// </summary>
    public static class Comm
    {
        public static void SendResponse(HttpListenerResponse response, HttpStatusCode status, Dictionary<RequestParam, string> parameters, Dictionary<RequestFile, byte[]> files)
        {
            var boundary = Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            void Write(string text)
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                body.Write(bytes, 0, bytes.Length);
            }

            foreach (var parameter in parameters)
            {
                Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{parameter.Key}\"\r\n\r\n{parameter.Value}\r\n");
            }

            foreach (var file in files)
            {
                Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{file.Key}\"; filename=\"{file.Key}\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(file.Value, 0, file.Value.Length);
                Write("\r\n");
            }

            Write($"--{boundary}--\r\n");
            response.StatusCode = (int)status;
            response.ContentType = "multipart/form-data; boundary=" + boundary;
            response.ContentLength64 = body.Length;
            body.WriteTo(response.OutputStream);
        }
    }
}

namespace PrineMex.BL.Echo.Exceptions
{
    /// <summary>
    /// A request the listener could not handle (logged where it failed); the listener goes on with the next.
    /// </summary>
    public class HandleRequestError : Exception
    {
    }
}
