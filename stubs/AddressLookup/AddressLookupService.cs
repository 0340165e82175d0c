// Stand-in for the address look-up web service of the classroom: the class server sends it its
// address (".../server.php?ssid=<ssid>&ip=<ip>") and the students ask it for the address of their
// classroom's server (".../srv_canada.php?ssid=<ssid>"). A small HTTP server on 127.0.0.1 that keeps
// the last address sent for each ssid; an ssid it has not heard of gets 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace AddressLookup
{
    public sealed class AddressLookupService
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly Dictionary<string, string> m_addresses = new Dictionary<string, string>();

        AddressLookupService(int port)
        {
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Starts the service on the port, or returns null when the port is taken (most
        /// likely by the service another program started).</summary>
        public static AddressLookupService TryStart(int port)
        {
            try { return new AddressLookupService(port); }
            catch (HttpListenerException) { return null; }
        }

        /// <summary>The setting that sends the look-up host names the code uses to this machine.</summary>
        public static void PointHostsAt(int port, params string[] hosts)
        {
            foreach (string host in hosts) WWW.HostMap[host] = "127.0.0.1:" + port;
        }

        async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await m_listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string page = context.Request.Url.AbsolutePath;
            string ssid = context.Request.QueryString["ssid"] ?? "";
            string body = "";
            int status = 200;
            lock (m_addresses)
            {
                if (page.EndsWith("/server.php"))
                {
                    m_addresses[ssid] = context.Request.QueryString["ip"] ?? "";
                    body = "OK";
                }
                else if (!page.EndsWith("/srv_canada.php") || !m_addresses.TryGetValue(ssid, out body))
                {
                    status = 404;
                    body = "";
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
