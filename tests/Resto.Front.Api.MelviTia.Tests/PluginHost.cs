/*
 * Hosts the plug-in for one test. It starts an HttpListener on a free local port, writes the
 * plug-in's settings to point at it, initializes PluginContext with a fresh OperationService and
 * NotificationService, and only then constructs MelviTia. The listener callback queues every
 * request body in a blocking collection, and NextPost takes them out in arrival order. Dispose
 * releases the plug-in before closing the listener.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Resto.Front.Api.StandIn;

namespace Resto.Front.Api.MelviTia.Tests
{
    /// <summary>
    /// Starts MelviTia as the host does, with the stand-in's PluginContext and settings pointed at an
    /// HttpListener on localhost that keeps every posted body.
    /// </summary>
    internal sealed class PluginHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Filled on the listener's callback thread and drained by NextPost on the test thread.
        /// </summary>
        private readonly BlockingCollection<string> _posts = new BlockingCollection<string>();

        public PluginHost(bool exitFromOrderStatus = false, bool isMainTerminal = false, string sections = "Hall", string serverUrl = null)
        {
            var port = FreePort();
            _listener.Prefixes.Add($"http://localhost:{port}/connector/");
            _listener.Start();
            // The listener accepts requests before the plug-in exists, so no early post is missed.
            _listener.BeginGetContext(Receive, null);

            var settings = Settings.Default;
            var sectionList = new StringCollection();
            // Section names are split on commas, and empty entries are dropped.
            sectionList.AddRange(sections.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            settings["IncludeRestaurantSectionsList"] = sectionList;
            settings["ServerURL"] = serverUrl ?? $"http://localhost:{port}/connector/";
            settings["ExitFromOrderStatus"] = exitFromOrderStatus;
            settings["PODType"] = "FC";
            settings["WorstationID"] = 3;
            settings["OriginatorWorkstationID"] = 4;

            // The terminal gets the shared TerminalId, which New gives every order as
            // LastChangedTerminalId, so those orders read as changed on this terminal.
            Operations = new OperationService(new HostTerminal { Id = TerminalId },
                new HostTerminalSettings { IsMainTerminal = isMainTerminal, Culture = new System.Globalization.CultureInfo("fr-FR"), UICulture = new System.Globalization.CultureInfo("de-DE") });
            Menu.Register(Operations);
            // The plug-in reads PluginContext when constructed, so Initialize has to come before
            // new MelviTia.
            PluginContext.Initialize(new ConsoleLog(), Operations, Notifications, new PluginIntegrationService());
            Plugin = new MelviTia();
        }

        public static readonly Guid TerminalId = Guid.NewGuid();
        public OperationService Operations { get; }
        public NotificationService Notifications { get; } = new NotificationService();
        public MelviTia Plugin { get; }

        /// <summary>The next body the connector received, or null when nothing came.</summary>
        public XDocument NextPost() => _posts.TryTake(out var body, TimeSpan.FromMilliseconds(200)) ? XDocument.Parse(body) : null;

        public void Dispose()
        {
            Plugin.Dispose();
            _listener.Close();
        }

        private void Receive(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // Once Close has run, EndGetContext throws, and the catch ends the callback chain
                // quietly.
                context = _listener.EndGetContext(result);
                // Re-arming before reading the body lets the next post be accepted while this one
                // is read.
                _listener.BeginGetContext(Receive, null);
            }
            catch (Exception)
            {
                return;
            }
            using (var reader = new StreamReader(context.Request.InputStream))
                _posts.Add(reader.ReadToEnd());
            context.Response.StatusCode = 200;
            context.Response.Close();
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            // Port 0 lets the system pick an unused port, which is read back and released for the
            // listener.
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
