/*
 * Runs the class server's listener and its student connections on the main thread. Update accepts
 * nothing until StartServer has succeeded. Each Update accepts pending sockets, then, for every
 * node, flushes its sends, passes each whole packet to the handler for its id, flushes again and
 * drops connections that closed. Freed node numbers are reused, and a node's endpoint stays
 * readable while its disconnect event is delivered.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The class server's network side. It listens on NetConfig.CLASS_SERVER_PORT and gives each
/// student connection a node number (the lowest free one). Every frame it moves the packets of each
/// connection (TransportTCP) and hands each whole packet to the handler registered for the int32
/// protocol id at offset 4; connects and disconnects go to the event handler. All of it runs from
/// Update on the main thread, since the handlers touch scene objects.
/// </summary>
public class ServerManager : MonoBehaviour
{
    public delegate void RecvNotifier(int node, byte[] data);
    public delegate void EventNotifier(int node, NetEventState state);

    private TcpListener m_listener;
    private readonly Dictionary<int, TransportTCP> m_nodes = new Dictionary<int, TransportTCP>();
    private readonly Dictionary<int, IPEndPoint> m_endPoints = new Dictionary<int, IPEndPoint>();
    private readonly Dictionary<int, RecvNotifier> m_notifier = new Dictionary<int, RecvNotifier>();
    private EventNotifier m_handler;
    /// <summary>
    /// Shared receive buffer, the same 10 KiB as TransportTCP's largest packet, so Receive never
    /// cuts one short.
    /// </summary>
    private byte[] m_packet = new byte[1024 * 10];

    public bool StartServer()
    {
        // A second call keeps the running listener and reports success.
        if (m_listener != null)
        {
            return true;
        }
        try
        {
            m_listener = new TcpListener(IPAddress.Any, NetConfig.CLASS_SERVER_PORT);
            m_listener.Start();
        }
        catch (SocketException e)
        {
            Debug.Log("ServerManager: cannot listen on port " + NetConfig.CLASS_SERVER_PORT + ": " + e.Message);
            // Clearing it lets a later call try the port again.
            m_listener = null;
            return false;
        }
        Debug.Log("ServerManager: listening on port " + NetConfig.CLASS_SERVER_PORT);
        return true;
    }

    public void StopServer()
    {
        // Keys are copied because Disconnect removes entries while the loop runs.
        foreach (int node in new List<int>(m_nodes.Keys))
        {
            Disconnect(node);
        }
        if (m_listener != null)
        {
            m_listener.Stop();
            m_listener = null;
        }
    }

    public void RegisterProtocolHandler(int id, RecvNotifier handler)
    {
        // A later registration for the same id replaces the earlier handler.
        m_notifier[id] = handler;
    }

    public void RegisterEventHandler(EventNotifier handler)
    {
        m_handler = handler;
    }

    public int Send(int node, byte[] data)
    {
        TransportTCP tcp;
        if (!m_nodes.TryGetValue(node, out tcp))
        {
            // -1 marks an unknown node; a known but closed connection returns 0 from
            // TransportTCP.Send.
            return -1;
        }
        return tcp.Send(data, data.Length);
    }

    public IPEndPoint GetEndPoint(int node)
    {
        IPEndPoint endPoint;
        return m_endPoints.TryGetValue(node, out endPoint) ? endPoint : null;
    }

    void Update()
    {
        while (m_listener != null && m_listener.Pending())
        {
            Socket socket = m_listener.AcceptSocket();
            int node = 0;
            // Lowest free number: with nodes 0 and 2 held, the new socket gets 1.
            while (m_nodes.ContainsKey(node))
            {
                node++;
            }
            m_nodes.Add(node, new TransportTCP(socket));
            m_endPoints[node] = (IPEndPoint)socket.RemoteEndPoint;
            Notify(node, NetEventType.Connect);
        }

        foreach (int node in new List<int>(m_nodes.Keys))
        {
            TransportTCP tcp = m_nodes[node];
            // Sends what was queued since the last frame and cuts newly arrived bytes into
            // packets.
            tcp.Dispatch();
            int read;
            while ((read = tcp.Receive(ref m_packet, m_packet.Length)) > 0)
            {
                // TransportTCP only queues packets of at least 8 bytes, so offset 4 is in range.
                int id = BitConverter.ToInt32(m_packet, 4);
                RecvNotifier handler;
                if (!m_notifier.TryGetValue(id, out handler))
                {
                    Debug.Log("ServerManager: no handler for protocol " + id);
                    // Packets with no handler are dropped.
                    continue;
                }
                // The handler gets its own copy because m_packet is overwritten by the next
                // packet.
                byte[] data = new byte[read];
                Buffer.BlockCopy(m_packet, 0, data, 0, read);
                handler(node, data);
            }
            // Sends replies the handlers queued this frame without waiting a frame.
            tcp.Dispatch();
            if (!tcp.IsConnected())
            {
                Disconnect(node);
            }
        }
    }

    private void Disconnect(int node)
    {
        TransportTCP tcp;
        if (!m_nodes.TryGetValue(node, out tcp))
        {
            return;
        }
        tcp.Disconnect();
        m_nodes.Remove(node);
        // The event fires before the endpoint is removed, so the handler can still read
        // GetEndPoint; Send already returns -1.
        Notify(node, NetEventType.Disconnect);
        m_endPoints.Remove(node);
    }

    private void Notify(int node, NetEventType type)
    {
        if (m_handler != null)
        {
            NetEventState state = new NetEventState();
            state.node = node;
            state.type = type;
            state.result = NetEventResult.OK;
            m_handler(node, state);
        }
    }

    void OnDestroy()
    {
        StopServer();
    }
}
