// Stand-in for the connector server that the plug-in posts its XML orders to, which cannot be had
// here. It listens on the URL given (on localhost), prints each POSTed body as it arrives and
// answers 200; it stops after the given number of seconds, or on Enter.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Connector
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono Connector.exe http://localhost:PORT/PATH/ [SECONDS]");
                return 2;
            }
            var seconds = args.Length > 1 ? int.Parse(args[1]) : 600;
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0].EndsWith("/") ? args[0] : args[0] + "/");
            listener.Start();
            Console.WriteLine($"Connector: listening on {args[0]} for {seconds} s (Enter stops it)");

            var stop = new ManualResetEvent(false);
            new Thread(() =>
            {
                // A closed standard input (null) does not stop the connector; only a typed line does.
                if (Console.In.ReadLine() != null)
                    stop.Set();
            }) { IsBackground = true }.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();

            stop.WaitOne(TimeSpan.FromSeconds(seconds));
            listener.Stop();
            Console.WriteLine("Connector: stopped");
            return 0;
        }

        private static void Serve(HttpListener listener)
        {
            var received = 0;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                    body = reader.ReadToEnd();
                received++;
                Console.WriteLine($"Connector: {context.Request.HttpMethod} #{received} ({context.Request.ContentType})");
                Console.WriteLine(body);
                Console.Out.Flush();
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }
    }
}
