// Stand-in for the game server: a loopback TCP listener in UnityClient's frame format that records what clients send and sends what the host tells it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DarkRift.Server
{
    /// <summary>A message a client sent: the sender's ID, the tag, and a fresh reader per GetReader() call.</summary>
    public sealed class ReceivedMessage
    {
        internal bool Taken;

        internal ReceivedMessage(ushort clientId, Message message)
        {
            ClientID = clientId;
            Message = message;
        }

        public ushort ClientID { get; }

        public Message Message { get; }

        public ushort Tag => Message.Tag;

        public DarkRiftReader GetReader() => Message.GetReader();
    }

    /// <summary>
    /// Listens on 127.0.0.1 only (port 0 picks a free port, see Port). Each accepted client gets the next ID (0, 1, ...),
    /// which is registered before it is sent, so Clients holds it once UnityClient.Connect returns.
    /// It answers nothing by itself: the host plays the server through Send/SendToAll/Drop.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<ushort, TcpClient> clients = new Dictionary<ushort, TcpClient>();
        private readonly List<ReceivedMessage> received = new List<ReceivedMessage>();
        private ushort nextId;

        public TestServer(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "TestServer accept" }.Start();
        }

        public ushort Port { get; }

        /// <summary>IDs of the clients connected now.</summary>
        public ushort[] Clients
        {
            get
            {
                lock (clients)
                    return clients.Keys.ToArray();
            }
        }

        /// <summary>Everything received so far, in arrival order.</summary>
        public ReceivedMessage[] Received
        {
            get
            {
                lock (received)
                    return received.ToArray();
            }
        }

        /// <summary>
        /// The oldest received message with this tag that no earlier WaitFor returned, waiting up to timeoutMs for it;
        /// null on timeout.
        /// </summary>
        public ReceivedMessage WaitFor(ushort tag, int timeoutMs = 5000)
        {
            long end = Environment.TickCount64 + timeoutMs;
            lock (received)
            {
                while (true)
                {
                    ReceivedMessage m = received.Find(r => r.Tag == tag && !r.Taken);
                    if (m != null)
                    {
                        m.Taken = true;
                        return m;
                    }

                    long left = end - Environment.TickCount64;
                    if (left <= 0)
                        return null;
                    Monitor.Wait(received, (int)left);
                }
            }
        }

        /// <summary>Sends the message to one client; false if that client is not connected.</summary>
        public bool Send(ushort clientId, Message message)
        {
            TcpClient tcp;
            lock (clients)
                clients.TryGetValue(clientId, out tcp);
            if (tcp == null)
                return false;
            try
            {
                lock (tcp)
                    Wire.Write(tcp.GetStream(), message);
                return true;
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return false;
            }
        }

        public void SendToAll(Message message)
        {
            foreach (ushort id in Clients)
                Send(id, message);
        }

        /// <summary>Closes the connection of one client, as a server dropping it would.</summary>
        public bool Drop(ushort clientId)
        {
            TcpClient tcp;
            lock (clients)
            {
                if (!clients.Remove(clientId, out tcp))
                    return false;
            }

            tcp.Close();
            return true;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient tcp in clients.Values)
                    tcp.Close();
                clients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                ushort id;
                lock (clients)
                {
                    id = nextId++;
                    clients[id] = tcp;
                }

                try
                {
                    var idBytes = new byte[2];
                    BinaryPrimitives.WriteUInt16LittleEndian(idBytes, id);
                    lock (tcp)
                        tcp.GetStream().Write(idBytes);
                }
                catch (Exception)
                {
                    // The read loop below ends at once and unregisters the client.
                }

                new Thread(() => ReadLoop(id, tcp)) { IsBackground = true, Name = "TestServer client " + id }.Start();
            }
        }

        private void ReadLoop(ushort id, TcpClient tcp)
        {
            try
            {
                var stream = tcp.GetStream();
                while (true)
                {
                    Message message = Wire.Read(stream);
                    lock (received)
                    {
                        received.Add(new ReceivedMessage(id, message));
                        Monitor.PulseAll(received);
                    }
                }
            }
            catch (Exception)
            {
                // The connection ended (closed by the client, dropped or disposed).
            }

            lock (clients)
            {
                if (clients.TryGetValue(id, out TcpClient current) && current == tcp)
                    clients.Remove(id);
            }

            tcp.Close();
        }
    }
}
