using System.IO;
using Barebones.Networking;
using Sovereign;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class DataTests
{
    [Fact]
    public void NetworkMessagesRoundTrip()
    {
        var writer = new NetworkWriter();
        new MessageTypes.CellDetails { CellName = "Start", jsonConstructor = null }.Serialize(writer);
        new MessageTypes.CommandMessage { GiverID = 7, Target = 70000, Action = "{\"ActionRoutine\":\"Move\"}" }.Serialize(writer);

        var reader = new NetworkReader(writer.ToArray());
        var details = new MessageTypes.CellDetails();
        details.Deserialize(reader);
        var command = new MessageTypes.CommandMessage();
        command.Deserialize(reader);
        Assert.Equal("Start", details.CellName);
        Assert.Equal("", details.jsonConstructor);
        Assert.Equal(7u, command.GiverID);
        Assert.Equal(70000u, command.Target);
        Assert.Equal("{\"ActionRoutine\":\"Move\"}", command.Action);
    }

    [Fact]
    public void MasterServerPacketsRoundTrip()
    {
        var stream = new MemoryStream();
        var writer = new EndianBinaryWriter(stream);
        new PacketTypes.PlayerInfoPacket { Username = "Ana", CellID = "North", CellPos = "0,0,0" }.ToBinaryWriter(writer);
        new PacketTypes.CommandPacket { GiverID = 7, Target = 70000, Action = "Move" }.ToBinaryWriter(writer);

        var reader = new EndianBinaryReader(new MemoryStream(stream.ToArray()));
        var info = new PacketTypes.PlayerInfoPacket();
        info.FromBinaryReader(reader);
        var command = new PacketTypes.CommandPacket();
        command.FromBinaryReader(reader);
        Assert.Equal(new[] { "Ana", "North", "0,0,0" }, new[] { info.Username, info.CellID, info.CellPos });
        Assert.Equal(7u, command.GiverID);
        Assert.Equal(70000u, command.Target);
        Assert.Equal("Move", command.Action);
    }

    [Fact]
    public void GizmoFieldsRoundTripThroughJson()
    {
        SingleAction action = ActionFactory.MoveAction(new Vector3(1.5f, -2, 0), 7, Constants.ACTIONSTOP);
        action.ActionTarget = 12;
        action.Priority = 3;
        var copy = new SingleAction(0f);
        MJSONFunctions.JSONDeserialize(copy, MJSONFunctions.JSONSerialize(action));
        Assert.Equal(action, copy);
        Assert.Equal(new object[] { "Move", Constants.ACTIONSTOP, 3, action.TimeGiven }, new object[] { copy.ActionName, copy.status, copy.Priority, copy.TimeGiven });

        var memory = new SingleMemory(300, true);
        memory.AddTag("met", "Ana");
        var restored = new SingleMemory();
        MJSONFunctions.JSONDeserialize(restored, MJSONFunctions.JSONSerialize(memory));
        Assert.True(restored.CheckID(memory.GetID()));
        Assert.NotNull(restored.FindMemoryTagByTagValuePair("met", "Ana"));
    }

    [Fact]
    public void ZippedSchemaLoadsIntoCell()
    {
        var cell = new Cell { CellName = "Old", Constructor = GizmoTools.ZipStr("{\"CellName\":\"Start\"}") };
        cell.LoadCell();
        Assert.Equal("Start", cell.CellName);
    }
}
