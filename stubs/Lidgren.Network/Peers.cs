// Stand-in for the Lidgren networking library (not the library itself): its peers, over TCP
// sockets of System.Net. A server listens on its configuration's LocalAddress (127.0.0.1) and Port;
// a client binds 127.0.0.1 and connects. A frame is a kind byte, an int length and the bytes.
// Every message goes reliably and in order, whatever delivery method is asked. Received messages
// wait in a queue for ReadMessage; a registered callback is posted (to the synchronization
// context of the thread that registered it) as they arrive. Both ends ping every 2 seconds to
// learn the round trip and the remote clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    public enum NetConnectionStatus : byte { None, InitiatedConnect, ReceivedInitiation, RespondedAwaitingApproval, RespondedConnect, Connected, Disconnecting, Disconnected }

    /// <summary>
    /// The values run from 0 to 5 here. The library numbers ReliableUnordered, ReliableSequenced
    /// and ReliableOrdered as 34, 35 and 67, so stored or sent bytes of this enum differ.
    /// </summary>
    public enum NetDeliveryMethod : byte { Unknown, Unreliable, UnreliableSequenced, ReliableUnordered, ReliableSequenced, ReliableOrdered }

    /// <summary>
    /// This stub has two states only. The library also has Starting and ShutdownRequested, because
    /// its start and shutdown complete on its network thread.
    /// </summary>
    public enum NetPeerStatus { NotRunning, Running }

    public static class NetTime
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Seconds since this program's network clock started.</summary>
        public static double Now { get { return clock.Elapsed.TotalSeconds; } }
    }

    public class NetPeerConfiguration
    {
        public string AppIdentifier;
        public int Port;
        /// <summary>
        /// The default here is loopback, while the library defaults to IPAddress.Any and so listens
        /// on every interface.
        /// </summary>
        public IPAddress LocalAddress = IPAddress.Loopback;
        public int MaximumConnections = 32;
        public NetPeerConfiguration(string appIdentifier) { AppIdentifier = appIdentifier; }
    }

    public class NetConnection
    {
        const byte DataFrame = 0, PingFrame = 1, PongFrame = 2, ByeFrame = 3;
        readonly NetPeer peer;
        readonly TcpClient socket;
        Stream stream;
        double remoteTimeOffset;
        System.Threading.Timer pinger;

        public IPEndPoint RemoteEndPoint;
        public NetConnectionStatus Status = NetConnectionStatus.InitiatedConnect;
        /// <summary>Seconds of the last ping's round trip.</summary>
        public float AverageRoundtripTime;

        internal NetConnection(NetPeer peer, TcpClient socket, IPEndPoint remote)
        {
            this.peer = peer;
            this.socket = socket;
            RemoteEndPoint = remote;
        }

        /// <summary>The remote clock (NetTime.Now there) at that local time.</summary>
        public double GetRemoteTime(double localTime) { return localTime + remoteTimeOffset; }

        public void SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
        {
            byte[] bytes = new byte[msg.LengthBytes];
            Array.Copy(msg.Data, bytes, bytes.Length);
            Send(DataFrame, bytes);
        }

        public void Disconnect(string reason)
        {
            if (Status != NetConnectionStatus.Connected) return;
            var w = new NetOutgoingMessage();
            w.Write(reason ?? "");
            Send(ByeFrame, w.Data, w.LengthBytes);
            Closed(reason);
        }

        /// <summary>Runs on its own thread: the connection is up, its frames are read until it closes.</summary>
        internal void Run(string host, int port)
        {
            string reason = "Connection closed";
            try
            {
                if (host != null) socket.Connect(host, port);
                RemoteEndPoint = (IPEndPoint)socket.Client.RemoteEndPoint;
                stream = socket.GetStream();
                Status = NetConnectionStatus.Connected;
                if (peer.Status != NetPeerStatus.Running) { Disconnect("Shut down"); return; }
                peer.StatusChanged(this, NetConnectionStatus.Connected, "Connected");
                pinger = new System.Threading.Timer(_ => Ping(), null, 0, 2000);
                var reader = new BinaryReader(stream);
                while (true)
                {
                    byte kind = reader.ReadByte();
                    byte[] bytes = reader.ReadBytes(reader.ReadInt32());
                    var m = new NetIncomingMessage(bytes) { MessageType = NetIncomingMessageType.Data, SenderConnection = this };
                    if (kind == DataFrame) peer.Enqueue(m);
                    else if (kind == PingFrame) { var w = new NetOutgoingMessage(); w.Write(m.ReadDouble()); w.Write(NetTime.Now); Send(PongFrame, w.Data, w.LengthBytes); }
                    else if (kind == PongFrame) Pong(m.ReadDouble(), m.ReadDouble());
                    else if (kind == ByeFrame) { reason = m.ReadString(); break; }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                if (Status != NetConnectionStatus.Connected) reason = "Failed to connect";
            }
            Closed(reason);
        }

        void Ping()
        {
            var w = new NetOutgoingMessage();
            w.Write(NetTime.Now);
            Send(PingFrame, w.Data, w.LengthBytes);
        }

        void Pong(double sentAt, double remoteNow)
        {
            double now = NetTime.Now;
            // This keeps the latest round trip as it is, where the library blends each new sample
            // into a running average.
            AverageRoundtripTime = (float)(now - sentAt);
            remoteTimeOffset = remoteNow + (now - sentAt) / 2 - now;
            var m = new NetOutgoingMessage();
            m.Write(AverageRoundtripTime);
            // Every pong queues a latency message in this stub. The library queues
            // ConnectionLatencyUpdated only when the configuration enables that type, which is off
            // by default.
            peer.Enqueue(new NetIncomingMessage(m.Data) { MessageType = NetIncomingMessageType.ConnectionLatencyUpdated, SenderConnection = this });
        }

        void Send(byte kind, byte[] bytes, int count = -1)
        {
            if (count < 0) count = bytes.Length;
            try
            {
                lock (socket)
                {
                    if (stream == null || Status != NetConnectionStatus.Connected) return;
                    var frame = new byte[5 + count];
                    frame[0] = kind;
                    BitConverter.GetBytes(count).CopyTo(frame, 1);
                    Array.Copy(bytes, 0, frame, 5, count);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        void Closed(string reason)
        {
            lock (socket)
            {
                if (Status == NetConnectionStatus.Disconnected) return;
                Status = NetConnectionStatus.Disconnected;
                if (pinger != null) pinger.Dispose();
                socket.Close();
            }
            peer.StatusChanged(this, NetConnectionStatus.Disconnected, reason);
        }
    }

    public class NetPeer
    {
        /// <summary>The peers started and not shut down in this program.</summary>
        public static int Running;

        readonly Queue<NetIncomingMessage> received = new Queue<NetIncomingMessage>();
        SendOrPostCallback callback;
        SynchronizationContext context;
        protected TcpListener listener;

        public NetPeerConfiguration Configuration;
        public NetPeerStatus Status = NetPeerStatus.NotRunning;
        public readonly List<NetConnection> Connections = new List<NetConnection>();

        public NetPeer(NetPeerConfiguration config) { Configuration = config; }

        /// <summary>The port it listens on (a server's), or 0.</summary>
        public int Port { get { return listener != null ? ((IPEndPoint)listener.LocalEndpoint).Port : 0; } }
        public int ConnectionsCount { get { lock (Connections) return Connections.Count; } }

        public virtual void Start()
        {
            if (Status == NetPeerStatus.Running) return;
            Status = NetPeerStatus.Running;
            Interlocked.Increment(ref Running);
        }

        public void Shutdown(string reason)
        {
            if (Status != NetPeerStatus.Running) return;
            Status = NetPeerStatus.NotRunning;
            Interlocked.Decrement(ref Running);
            if (listener != null) listener.Stop();
            foreach (NetConnection c in ConnectionsArray()) c.Disconnect(reason);
        }


        public NetIncomingMessage ReadMessage()
        {
            lock (received) return received.Count > 0 ? received.Dequeue() : null;
        }

        /// <summary>
        /// This does nothing here, whereas the library returns the message to its pool for reuse.
        /// </summary>
        public void Recycle(NetIncomingMessage msg) { }

        /// <summary>Calls back (in that context, or the registering thread's) when messages arrive, and at once if some wait.</summary>
        public void RegisterReceivedCallback(SendOrPostCallback callback, SynchronizationContext syncContext = null)
        {
            context = syncContext ?? SynchronizationContext.Current;
            // A new registration replaces the earlier callback, where the library keeps a list.
            // With no context at all, the callback runs on the receiving thread here, while the
            // library throws a NetException.
            this.callback = callback;
            lock (received) if (received.Count > 0) Post();
        }

        public void SendMessage(NetOutgoingMessage msg, NetConnection recipient, NetDeliveryMethod method, int sequenceChannel = 0)
        {
            if (recipient != null) recipient.SendMessage(msg, method, sequenceChannel);
        }

        internal NetConnection[] ConnectionsArray() { lock (Connections) return Connections.ToArray(); }

        internal void Enqueue(NetIncomingMessage msg)
        {
            lock (received) received.Enqueue(msg);
            Post();
        }

        /// <summary>A connection's status changed: a StatusChanged message holds the status byte and the reason.</summary>
        internal void StatusChanged(NetConnection c, NetConnectionStatus status, string reason)
        {
            lock (Connections)
            {
                if (status == NetConnectionStatus.Connected) Connections.Add(c);
                else Connections.Remove(c);
            }
            var m = new NetOutgoingMessage();
            m.Write((byte)status);
            m.Write(reason);
            Enqueue(new NetIncomingMessage(m.Data) { MessageType = NetIncomingMessageType.StatusChanged, SenderConnection = c });
        }

        void Post()
        {
            SendOrPostCallback cb = callback;
            if (cb == null) return;
            if (context != null) context.Post(cb, this);
            else cb(this);
        }

        internal static void RunThread(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }
    }

    public class NetClient : NetPeer
    {
        public NetClient(NetPeerConfiguration config) : base(config) { }

        public NetConnection ServerConnection { get { NetConnection[] all = ConnectionsArray(); return all.Length > 0 ? all[0] : null; } }

        /// <summary>Connects from 127.0.0.1 in the background; a StatusChanged message tells how it went.</summary>
        public NetConnection Connect(string host, int port)
        {
            if (Status != NetPeerStatus.Running) throw new NetException("Start the client before connecting");
            var socket = new TcpClient(new IPEndPoint(Configuration.LocalAddress, 0));
            var c = new NetConnection(this, socket, null);
            RunThread(() => c.Run(host, port));
            return c;
        }

        public void Disconnect(string reason)
        {
            foreach (NetConnection c in ConnectionsArray()) c.Disconnect(reason);
        }

        public void SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            SendMessage(msg, ServerConnection, method, 0);
        }
    }

    public class NetServer : NetPeer
    {
        public NetServer(NetPeerConfiguration config) : base(config) { }

        /// <summary>Listens on LocalAddress:Port (a port in use throws a SocketException) and accepts in the background.</summary>
        public override void Start()
        {
            if (Status == NetPeerStatus.Running) return;
            listener = new TcpListener(Configuration.LocalAddress, Configuration.Port);
            listener.Start();
            base.Start();
            TcpListener listening = listener;
            RunThread(() => {
                try
                {
                    while (true)
                    {
                        TcpClient socket = listening.AcceptTcpClient();
                        // The TCP connect has already succeeded at this point, so a client turned
                        // away here first sees Connected and then Disconnected with "Connection
                        // closed". The library instead refuses the connection before it is ever
                        // connected.
                        if (ConnectionsCount >= Configuration.MaximumConnections) { socket.Close(); continue; }
                        var c = new NetConnection(this, socket, (IPEndPoint)socket.Client.RemoteEndPoint);
                        RunThread(() => c.Run(null, 0));
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { }
            });
        }
    }
}
