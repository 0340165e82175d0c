/*
 * Wraps one TransportTCP connection and a background thread that calls the transport's Dispatch
 * about every 3 ms while m_threadLoop is set. Connect starts that thread if it is not running,
 * then creates a fresh transport and connects it to the given address on CLASS_SERVER_PORT.
 * Disconnect stops and joins the thread before closing the transport. Send and Receive pass
 * through to the transport and turn any exception into -1. NetConfig holds shared constants, and
 * the enums and NetEventState describe connection events.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Threading;

public class NetConfig {
    public const int SERVER_VERSION = 1;
    public const int MAX_USER = 4;

    public const string CLASS_SERVER_ADDRESS = "192.168.0.141";
    public const int CLASS_SERVER_PORT = 6006;

    public const string DOWNLOAD_SERVER_ADDRESS = "192.168.0.141";
    public const int DOWNLOAD_SERVER_PORT = 8080;

    public const int TIME_OUT = 3000;
}

public class NetworkManager {
    /// <summary>
    /// Replaced by each Connect call and read both by the dispatch thread and by the caller's
    /// thread.
    /// </summary>
    TransportTCP m_tcp;
    private bool m_threadLoop;
    private Thread m_thread;

    public NetworkManager() {
    }

    public bool Connect(string serverAddress) {
        Debug.Log("trying connect to " + serverAddress);
        
        // The thread starts before m_tcp is assigned; until then Dispatch sees null and does
        // nothing.
        if(m_threadLoop == false) {
            CreateThread();
        }

        bool bRet = false;
        try {
            m_tcp = new TransportTCP();
            bRet = m_tcp.Connect(serverAddress, NetConfig.CLASS_SERVER_PORT);
        } catch {
            Debug.Log("Connect fail.[exception]");
        }
        if(bRet) {
            Debug.Log("connected.");
        } else {
            Debug.Log("Error: fail to connect.");
        }
        return bRet;
    }

    public bool Disconnect() {
        // The thread is stopped even when no transport exists, so false here only means Connect
        // never created one.
        DestroyThread();

        if(m_tcp == null) {
            return false;
        }

        if(m_tcp.IsConnected()) {
            m_tcp.Disconnect();
        }
        return true;
    }

    protected bool CreateThread() {
        Debug.Log("CreateThread called.");
        try {
            m_thread = new Thread(ThreadDispatch);
            // The flag must be true before Start, or ThreadDispatch could test it and exit at
            // once.
            m_threadLoop = true;
            m_thread.Start();
        } catch {
            return false;
        }
        Debug.Log("Thread launched.");
        return true;
    }
    protected bool DestroyThread() {
        Debug.Log("DestroyThread called.");
        if(m_threadLoop) {
            m_threadLoop = false;
            if(m_thread != null) {
                // Join blocks the caller until the loop sees the cleared flag, which is at most
                // one Dispatch plus a 3 ms sleep.
                m_thread.Join();
                m_thread = null;
            }
        }
        return true;
    }
    public void ThreadDispatch() {
        while(m_threadLoop == true) {
            Dispatch();
            Thread.Sleep(3);
        }
        Debug.Log("Thread end.");
    }

    public void Dispatch() {
        if(m_tcp != null) {
            m_tcp.Dispatch();
        }
    }
    public bool IsConnected() {
        if(m_tcp == null) {
            return false;
        }
        return m_tcp.IsConnected();
    }
    /// <summary>
    /// Before any Connect, m_tcp is null; the resulting exception is caught and reported as -1.
    /// </summary>
    public int Send(byte[] data, int size) {
        int sendBytes = 0;
        try {
            sendBytes = m_tcp.Send(data, size);
        } catch {
            return -1;
        }
        return sendBytes;
    }

    /// <summary>
    /// Offers the whole buffer to the transport; -1 means an exception, otherwise the byte count it
    /// returned.
    /// </summary>
    public int Receive(ref byte[] buffer) {
        int nRead = 0;
        try {
            nRead = m_tcp.Receive(ref buffer, buffer.Length);
        } catch {
            return -1;
        }
        return nRead;
    }
};

public enum NetEventType {
    None = 0,
    Connect = 1,
    Disconnect = 2,
    Heartbeat = 3,
    LoginForm = 4,
}

public enum NetEventResult {
    OK = 0,
    ERROR = 1,
    DISCONNECT = 2
}

public class NetEventState {
    public int node;
    public NetEventType type;
    public NetEventResult result;
};
