// Stand-in for DarkRift's UnityClient (a MonoBehaviour TCP client) and its event args; events are raised on the main thread from Update.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace DarkRift.Client
{
    public sealed class MessageReceivedEventArgs : EventArgs
    {
        private readonly Message message;

        internal MessageReceivedEventArgs(Message message, SendMode sendMode)
        {
            this.message = message;
            SendMode = sendMode;
        }

        public ushort Tag => message.Tag;

        public SendMode SendMode { get; }

        public Message GetMessage() => message;
    }

    public sealed class DisconnectedEventArgs : EventArgs
    {
        internal DisconnectedEventArgs(bool localDisconnect, SocketError error)
        {
            LocalDisconnect = localDisconnect;
            Error = error;
        }

        public bool LocalDisconnect { get; }

        public SocketError Error { get; }
    }
}

namespace DarkRift.Client.Unity
{
    using DarkRift.Client;

    /// <summary>
    /// Connects on Start to Host:Port when ConnectOnStart is set. Connect blocks until the server has sent the client's
    /// ID; a failed connect (or any address but loopback) raises Disconnected on the next Update instead of throwing.
    /// A background thread reads frames and queues them; Update raises MessageReceived / Disconnected for them.
    /// Disconnect() raises Disconnected at once with LocalDisconnect set.
    /// </summary>
    public sealed class UnityClient : MonoBehaviour
    {
        public string Host = "127.0.0.1";

        public ushort Port = 4296;

        public bool ConnectOnStart = true;

        // A queued item is a received message, or (message null) the end of the connection it came from.
        private readonly ConcurrentQueue<(Connection from, Message message, SocketError error)> inbox =
            new ConcurrentQueue<(Connection, Message, SocketError)>();

        private Connection connection;

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public ushort ID { get; private set; }

        public ConnectionState ConnectionState =>
            connection != null && connection.Alive ? ConnectionState.Connected : ConnectionState.Disconnected;

        private void Start()
        {
            if (ConnectOnStart)
                Connect(IPAddress.Parse(Host), Port, IPVersion.IPv4);
        }

        public void Connect(IPAddress ip, int port, IPVersion ipVersion)
        {
            Close();
            var tcp = new TcpClient(ip.AddressFamily);
            try
            {
                if (!IPAddress.IsLoopback(ip))
                    throw new SocketException((int)SocketError.AccessDenied);
                tcp.Connect(ip, port);
                NetworkStream stream = tcp.GetStream();
                stream.ReadTimeout = 5000;
                var id = new byte[2];
                stream.ReadExactly(id);
                stream.ReadTimeout = Timeout.Infinite;
                ID = BinaryPrimitives.ReadUInt16LittleEndian(id);
                connection = new Connection(tcp, stream);
                Connection c = connection;
                new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "UnityClient reader" }.Start();
            }
            catch (Exception e) when (e is SocketException || e is IOException)
            {
                tcp.Dispose();
                Debug.LogError("UnityClient could not connect to " + ip + ":" + port + ": " + e.Message);
                inbox.Enqueue((null, null, ErrorOf(e)));
            }
        }

        public bool Disconnect()
        {
            if (connection == null)
                return false;
            Close();
            Raise(Disconnected, new DisconnectedEventArgs(true, SocketError.Success));
            return true;
        }

        public bool SendMessage(Message message, SendMode sendMode)
        {
            Connection c = connection;
            if (c == null || !c.Alive)
                return false;
            try
            {
                lock (c)
                    Wire.Write(c.Stream, message);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        private void Update()
        {
            while (inbox.TryDequeue(out var item))
            {
                if (item.message != null)
                {
                    Raise(MessageReceived, new MessageReceivedEventArgs(item.message, SendMode.Reliable));
                }
                else if (item.from == connection)
                {
                    // Ends of connections already closed or replaced are stale and ignored.
                    Close();
                    Raise(Disconnected, new DisconnectedEventArgs(false, item.error));
                }
            }
        }

        private void OnDestroy() => Close();

        private void ReadLoop(Connection c)
        {
            SocketError error = SocketError.ConnectionReset;
            try
            {
                while (true)
                    inbox.Enqueue((c, Wire.Read(c.Stream), SocketError.Success));
            }
            catch (Exception e)
            {
                if (e is IOException && e.InnerException is SocketException s)
                    error = s.SocketErrorCode;
            }

            c.Alive = false;
            inbox.Enqueue((c, null, error));
        }

        private void Close()
        {
            Connection c = connection;
            connection = null;
            if (c != null)
            {
                c.Alive = false;
                c.Tcp.Close();
            }
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler == null)
                return;
            // Each subscriber runs even if an earlier one throws, as the library logs and goes on.
            foreach (EventHandler<T> h in handler.GetInvocationList())
            {
                try
                {
                    h(this, args);
                }
                catch (Exception e)
                {
                    Debug.LogError("A MessageReceived/Disconnected handler threw: " + e);
                }
            }
        }

        private static SocketError ErrorOf(Exception e) =>
            (e as SocketException ?? e.InnerException as SocketException)?.SocketErrorCode ?? SocketError.TimedOut;

        private sealed class Connection
        {
            public readonly TcpClient Tcp;
            public readonly NetworkStream Stream;
            public volatile bool Alive = true;

            public Connection(TcpClient tcp, NetworkStream stream)
            {
                Tcp = tcp;
                Stream = stream;
            }
        }
    }
}
