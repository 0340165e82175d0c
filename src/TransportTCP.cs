using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// A TCP connection of the classroom: the student's to the class server, or one the server
/// accepted (ServerManager). Send and Receive only touch the queues;
/// Dispatch, called every few milliseconds from NetworkManager's thread, writes the queued packets
/// to the socket and cuts what arrived into packets by the int32 size at their start, so Receive
/// hands over one whole packet at a time.
/// </summary>
public class TransportTCP
{
    private const int MAX_PACKET_SIZE = 1024 * 10;

    private Socket m_socket;
    private bool m_isConnected;
    private readonly object m_lock = new object();
    private readonly Queue<byte[]> m_sendQueue = new Queue<byte[]>();
    private readonly Queue<byte[]> m_recvQueue = new Queue<byte[]>();
    private byte[] m_recvBuffer = new byte[MAX_PACKET_SIZE * 2];
    private int m_recvLength;
    // Who is at the other end: the class server for the student's connection, a student for one
    // the server accepted.
    private readonly string m_peer = "the server";

    public TransportTCP()
    {
    }

    /// <summary>Wraps a connection the class server accepted.</summary>
    public TransportTCP(Socket socket)
    {
        m_socket = socket;
        m_peer = "the student";
        m_socket.NoDelay = true;
        m_isConnected = true;
    }

    public bool Connect(string address, int port)
    {
        IPAddress ip;
        if (!IPAddress.TryParse(address, out ip))
        {
            return false;
        }
        m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        m_socket.NoDelay = true;
        try
        {
            if (!m_socket.ConnectAsync(new IPEndPoint(ip, port)).Wait(NetConfig.TIME_OUT))
            {
                m_socket.Close();
                return false;
            }
        }
        catch (AggregateException)
        {
            m_socket.Close();
            return false;
        }
        lock (m_lock)
        {
            m_sendQueue.Clear();
            m_recvQueue.Clear();
            m_recvLength = 0;
        }
        m_isConnected = true;
        return true;
    }

    public bool IsConnected()
    {
        return m_isConnected;
    }

    public void Disconnect()
    {
        m_isConnected = false;
        if (m_socket == null)
        {
            return;
        }
        try
        {
            m_socket.Shutdown(SocketShutdown.Both);
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        m_socket.Close();
    }

    public int Send(byte[] data, int size)
    {
        if (!m_isConnected)
        {
            return 0;
        }
        byte[] packet = new byte[size];
        Buffer.BlockCopy(data, 0, packet, 0, size);
        lock (m_lock)
        {
            m_sendQueue.Enqueue(packet);
        }
        return size;
    }

    /// <summary>
    /// Copies the oldest received packet into buffer (cut to size) and returns its length, or 0
    /// when none is waiting.
    /// </summary>
    public int Receive(ref byte[] buffer, int size)
    {
        byte[] packet;
        lock (m_lock)
        {
            if (m_recvQueue.Count == 0)
            {
                return 0;
            }
            packet = m_recvQueue.Dequeue();
        }
        int length = Math.Min(packet.Length, size);
        Buffer.BlockCopy(packet, 0, buffer, 0, length);
        return length;
    }

    public void Dispatch()
    {
        if (!m_isConnected)
        {
            return;
        }
        try
        {
            DispatchSend();
            DispatchReceive();
        }
        catch (SocketException e)
        {
            Debug.Log("TransportTCP: " + e.Message);
            Disconnect();
        }
        catch (ObjectDisposedException)
        {
            m_isConnected = false;
        }
    }

    private void DispatchSend()
    {
        while (true)
        {
            byte[] packet;
            lock (m_lock)
            {
                if (m_sendQueue.Count == 0)
                {
                    return;
                }
                packet = m_sendQueue.Dequeue();
            }
            m_socket.Send(packet);
        }
    }

    private void DispatchReceive()
    {
        while (m_isConnected && m_socket.Poll(0, SelectMode.SelectRead))
        {
            int read = m_socket.Receive(m_recvBuffer, m_recvLength, m_recvBuffer.Length - m_recvLength, SocketFlags.None);
            if (read == 0)
            {
                Debug.Log("TransportTCP: " + m_peer + " closed the connection.");
                Disconnect();
                return;
            }
            m_recvLength += read;
            // Whole packets are moved to the queue; a size outside 8..MAX_PACKET_SIZE means the
            // stream cannot be followed any more, so the connection is dropped.
            int offset = 0;
            while (m_recvLength - offset >= 4)
            {
                int size = BitConverter.ToInt32(m_recvBuffer, offset);
                if (size < 8 || size > MAX_PACKET_SIZE)
                {
                    Debug.Log("TransportTCP: bad packet size " + size);
                    Disconnect();
                    return;
                }
                if (m_recvLength - offset < size)
                {
                    break;
                }
                byte[] packet = new byte[size];
                Buffer.BlockCopy(m_recvBuffer, offset, packet, 0, size);
                lock (m_lock)
                {
                    m_recvQueue.Enqueue(packet);
                }
                offset += size;
            }
            Buffer.BlockCopy(m_recvBuffer, offset, m_recvBuffer, 0, m_recvLength - offset);
            m_recvLength -= offset;
        }
    }
}
