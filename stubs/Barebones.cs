// Stand-in for the Barebones master server framework: packets in big-endian bytes, a client
// connection that delivers in process to the handlers that the master server's modules set,
// and the game room that admits players to a UNet game server.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Barebones.Networking;
using UnityEngine;
using UnityEngine.Networking;

namespace Barebones.Networking
{
    public enum ResponseStatus { Success, Failed, NotHandled }

    public abstract class SerializablePacket
    {
        public abstract void ToBinaryWriter(EndianBinaryWriter writer);
        public abstract void FromBinaryReader(EndianBinaryReader reader);

        public byte[] ToBytes()
        {
            var stream = new MemoryStream();
            ToBinaryWriter(new EndianBinaryWriter(stream));
            return stream.ToArray();
        }
    }

    public class EndianBinaryWriter
    {
        private readonly Stream stream;

        public EndianBinaryWriter(Stream stream)
        {
            this.stream = stream;
        }

        public void Write(uint value)
        {
            var bytes = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(bytes, value);
            stream.Write(bytes, 0, 4);
        }

        // The byte count, then the UTF-8 bytes.
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Write((uint)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class EndianBinaryReader
    {
        private readonly Stream stream;

        public EndianBinaryReader(Stream stream)
        {
            this.stream = stream;
        }

        public uint ReadUInt32()
        {
            return BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(4));
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadBytes((int)ReadUInt32()));
        }

        private byte[] ReadBytes(int count)
        {
            var bytes = new byte[count];
            stream.ReadExactly(bytes);
            return bytes;
        }
    }

    public delegate void ResponseCallback(ResponseStatus status, IncomingMessage response);

    // A request's bytes on the master server, or a response's on the client.
    public class IncomingMessage
    {
        private readonly byte[] data;
        private readonly ResponseCallback respond;

        public IncomingMessage(byte[] data, ResponseCallback respond)
        {
            this.data = data;
            this.respond = respond;
        }

        public T Deserialize<T>(T packet) where T : SerializablePacket
        {
            packet.FromBinaryReader(new EndianBinaryReader(new MemoryStream(data)));
            return packet;
        }

        public void Respond(string message, ResponseStatus status)
        {
            respond(status, new IncomingMessage(Encoding.UTF8.GetBytes(message), null));
        }

        public string AsString()
        {
            return Encoding.UTF8.GetString(data);
        }
    }
}

namespace Barebones.MasterServer
{
    public static class Logs
    {
        public static void Error(object message)
        {
            Debug.LogError(message);
        }
    }

    public class AccountInfoPacket
    {
        public string Username;
    }

    public class ServerModuleBehaviour : MonoBehaviour
    {
        public virtual void Initialize(MasterServerBehaviour server) { }
    }

    // The master server: at Start it initializes the modules on its GameObject.
    public class MasterServerBehaviour : MonoBehaviour
    {
        internal readonly Dictionary<int, Action<IncomingMessage>> handlers = new Dictionary<int, Action<IncomingMessage>>();

        public void SetHandler(int opCode, Action<IncomingMessage> handler)
        {
            handlers[opCode] = handler;
        }

        private void Start()
        {
            foreach (ServerModuleBehaviour module in gameObject.components.OfType<ServerModuleBehaviour>())
                module.Initialize(this);
        }
    }

    public class ClientConnection
    {
        // Delivers the packet's bytes to the master server's handler for opCode.
        public void SendMessage(int opCode, SerializablePacket packet, ResponseCallback callback)
        {
            // Runs the handler in this process, so the response callback fires before SendMessage
            // returns; Barebones instead sends the packet over the network and calls back when the
            // reply arrives.
            MasterServerBehaviour server = UnityEngine.Object.FindObjectOfType<MasterServerBehaviour>();
            Action<IncomingMessage> handler = null;
            if (server == null || !server.handlers.TryGetValue(opCode, out handler))
                callback(ResponseStatus.NotHandled, new IncomingMessage(new byte[0], null));
            else
                handler(new IncomingMessage(packet.ToBytes(), callback));
        }
    }

    public class ClientApi
    {
        public readonly ClientConnection Connection = new ClientConnection();
    }

    public static class Msf
    {
        public static readonly ClientApi Client = new ClientApi();
    }
}

public class UnetMsfPlayer
{
    public NetworkConnection Connection;
    public string Username;
}

public class UnetGameRoom : MonoBehaviour
{
    private readonly Dictionary<string, UnetMsfPlayer> players = new Dictionary<string, UnetMsfPlayer>();

    public event Action<UnetMsfPlayer> PlayerJoined;

    public Dictionary<string, UnetMsfPlayer> GetPlayers()
    {
        return players;
    }

    // The host admits a player whose access the master server has confirmed.
    public void AdmitPlayer(NetworkConnection connection, string username)
    {
        var player = new UnetMsfPlayer { Connection = connection, Username = username };
        players[username] = player;
        if (PlayerJoined != null)
            PlayerJoined(player);
    }

    public void ClientDisconnected(NetworkConnection connection)
    {
        foreach (UnetMsfPlayer player in players.Values.Where(player => player.Connection == connection).ToList())
            players.Remove(player.Username);
    }
}
