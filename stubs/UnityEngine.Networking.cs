// Stand-in for Unity's UNet: a host's server and its local client in one process. Every message
// goes through a NetworkWriter's bytes and a NetworkReader, as it would over the wire.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public struct NetworkInstanceId
    {
        public uint Value;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public NetworkInstanceId netId { get; internal set; }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
    }

    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();

        // A null string is written as an empty one.
        public void Write(string value)
        {
            // The length goes first as a packed integer here, whereas UNet writes it as two bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WritePackedUInt32((uint)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        // Up to 240 in one byte; above, a byte of 240 plus the count of little-endian bytes that follow.
        public void WritePackedUInt32(uint value)
        {
            // Above 240, this stub writes a byte of 240 plus the byte count. UNet instead uses
            // separate lead-byte ranges, such as 241 to 248 for two-byte values, so the two forms
            // differ for every value over 240.
            if (value <= 240)
            {
                stream.WriteByte((byte)value);
                return;
            }
            byte[] bytes = BitConverter.GetBytes(value);
            int count = bytes.Length;
            while (bytes[count - 1] == 0)
                count--;
            stream.WriteByte((byte)(240 + count));
            stream.Write(bytes, 0, count);
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }
    }

    public class NetworkReader
    {
        private readonly MemoryStream stream;

        public NetworkReader(byte[] buffer)
        {
            stream = new MemoryStream(buffer);
        }

        public string ReadString()
        {
            var bytes = new byte[ReadPackedUInt32()];
            stream.ReadExactly(bytes);
            return Encoding.UTF8.GetString(bytes);
        }

        public uint ReadPackedUInt32()
        {
            int first = stream.ReadByte();
            if (first < 0)
                throw new EndOfStreamException();
            if (first <= 240)
                return (uint)first;
            uint value = 0;
            for (int i = 0; i < first - 240; i++)
                value |= (uint)stream.ReadByte() << (8 * i);
            return value;
        }
    }

    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }

        internal byte[] ToBytes()
        {
            var writer = new NetworkWriter();
            Serialize(writer);
            return writer.ToArray();
        }
    }

    public class NetworkMessage
    {
        public NetworkConnection conn;
        public NetworkReader reader;

        public T ReadMessage<T>() where T : MessageBase, new()
        {
            var message = new T();
            message.Deserialize(reader);
            return message;
        }

        // A handler's exception is logged, as Unity logs it, and does not reach the sender.
        internal static void Dispatch(Dictionary<short, NetworkMessageDelegate> handlers, NetworkConnection conn, short msgType, byte[] bytes)
        {
            NetworkMessageDelegate handler;
            if (!handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType);
                return;
            }
            try
            {
                handler(new NetworkMessage { conn = conn, reader = new NetworkReader(bytes) });
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    // The link between a client and the server; the server sends to the client through it.
    public class NetworkConnection
    {
        internal NetworkClient client;

        public bool Send(short msgType, MessageBase msg)
        {
            // The message is delivered at once in this process, so the client's handler has
            // already run when Send returns; UNet queues the message on its transport instead.
            NetworkMessage.Dispatch(client.handlers, this, msgType, msg.ToBytes());
            return true;
        }
    }

    public class NetworkClient
    {
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public NetworkClient()
        {
            connection = new NetworkConnection { client = this };
        }

        public NetworkConnection connection { get; private set; }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            NetworkMessage.Dispatch(NetworkServer.handlers, connection, msgType, msg.ToBytes());
            return true;
        }

        public void Disconnect()
        {
            if (NetworkServer.manager != null)
                NetworkServer.manager.OnServerDisconnect(connection);
        }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static NetworkManager manager;
        private static uint lastNetId;

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static void Spawn(GameObject obj)
        {
            Spawn(obj, null);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // The stub ignores playerControllerId, while UNet records it with the player.
            Spawn(player, conn);
            return true;
        }

        // Forgets the handlers and the host, as a stopped server does.
        public static void Shutdown()
        {
            handlers.Clear();
            manager = null;
        }

        // The object's NetworkBehaviours share a new netId; on a host its local client starts
        // them too, and the host's own player becomes the local player.
        private static void Spawn(GameObject obj, NetworkConnection owner)
        {
            // The start callbacks are called directly here, whereas UNet sends spawn messages that
            // make the client start the object.
            var netId = new NetworkInstanceId { Value = ++lastNetId };
            List<NetworkBehaviour> behaviours = obj.components.OfType<NetworkBehaviour>().ToList();
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.netId = netId;
                behaviour.isServer = true;
                behaviour.OnStartServer();
            }
            NetworkClient local = manager == null ? null : manager.client;
            if (local == null)
                return;
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.isClient = true;
                behaviour.OnStartClient();
            }
            if (owner != local.connection)
                return;
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.isLocalPlayer = true;
                behaviour.OnStartLocalPlayer();
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public NetworkClient client;

        // Starts the server with a local client, then spawns the scene's network objects.
        public virtual NetworkClient StartHost()
        {
            NetworkServer.manager = this;
            client = new NetworkClient();
            foreach (GameObject obj in GameObject.scene.ToList())
                if (obj.components.OfType<NetworkBehaviour>().Any(behaviour => behaviour.netId.Value == 0))
                    NetworkServer.Spawn(obj);
            return client;
        }

        public virtual void OnServerDisconnect(NetworkConnection conn) { }
    }

    // The system's messages, named through the class as the project names them.
    public static class NetworkSystem
    {
        public class StringMessage : MessageBase
        {
            public string value;

            public StringMessage() { }

            public StringMessage(string v)
            {
                value = v;
            }

            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(value);
            }

            public override void Deserialize(NetworkReader reader)
            {
                value = reader.ReadString();
            }
        }
    }
}
