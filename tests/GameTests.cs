using System;
using System.Collections.Generic;
using System.Linq;
using Sovereign;
using Sovereign.Creature;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The jobs of the running game, started as the example starts it. Camera at the origin: the
// screen point (700, 300) is the world point (5, 0), (640, 480) the teleport at (4, 3).
public class GameTests : TestScene
{
    private const string Schema = "{\"CellName\":\"Plaza Square\"}";

    public GameTests()
    {
        SetCell("Plaza", Schema);
    }

    private static PlayerNetworkBehaviour Player { get { return PlayerInfo.Instance.LocalPlayer; } }

    private static List<Vassal> Vassals()
    {
        return CreatureManager.m_networkIDMap.Values.Select(obj => obj.GetComponent<Vassal>()).Where(vassal => vassal != null).ToList();
    }

    private static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.mouseButtonsDown[0] = true;
    }

    private static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 apart = a - b;
        apart.z = 0;
        return apart.magnitude;
    }

    [Fact]
    public void PlayerJoinsAndLoadsTheServersCell()
    {
        SovereignNetworkManager manager = Host("Plaza");
        Assert.True(Player.isLocalPlayer);
        Assert.Same(Player.gameObject, CreatureManager.GetNetworkCreature(Player.netId.Value));
        Assert.Same(Player.transform, Camera.main.GetComponent<SmoothCamera2d>().target);
        // only the client's LoadCell of the constructor in the server's answer takes the schema's name
        Assert.Equal("Plaza Square", CellHelper.cell.CellName);
        Assert.DoesNotContain("Error", log.ToString());

        manager.client.Send(103, new NetworkSystem.StringMessage("Bo"));
        Assert.Contains("No player for SendDetails", log.ToString());

        // another player joining leaves the host's camera on its own player
        manager.GameRoom.AdmitPlayer(new NetworkConnection(), "Bo");
        Assert.Same(Player.transform, Camera.main.GetComponent<SmoothCamera2d>().target);
    }

    [Fact]
    public void ServerLoadsItsCellAtStart()
    {
        Host("Plaza", false);
        Assert.Equal("Plaza", CellHelper.cell.CellName);
        Assert.Equal(Schema, GizmoTools.UnzipStr(CellHelper.cell.Constructor));

        Host("Nowhere", false);
        Assert.Equal("Nowhere", CellHelper.cell.CellName);
        Assert.Null(CellHelper.cell.Constructor);
    }

    [Fact]
    public void VassalsFollowTheirPlayer()
    {
        Host("Plaza");
        List<Vassal> vassals = Vassals();
        Assert.Single(vassals);
        Assert.All(vassals, vassal => Assert.Equal(Player.netId.Value, vassal.Owner));

        Click(700, 300);
        Steps(150);
        Vector3 settled = vassals[0].transform.position;
        Steps(30);
        Assert.Equal(settled, vassals[0].transform.position);
        Assert.All(vassals, vassal => Assert.InRange(Distance(vassal.transform.position, Player.transform.position), 0, 1.5f));
        Assert.All(vassals, vassal => Assert.Equal("Follow", vassal.creature.behavior.CurrentTask.ActionRoutine));
    }

    [Fact]
    public void ClickMovesThePlayerAndRightButtonLogsCreatures()
    {
        Host("Plaza");
        Click(700, 300);
        Steps(60);
        Assert.InRange(Distance(Player.transform.position, new Vector3(5, 0, 0)), 0, 0.01f);

        Input.mouseButtonsDown[1] = true;
        Engine.Step(1 / 30f);
        Assert.Contains("ID: " + Player.netId.Value + ", Name: Sovereign(Clone)", log.ToString());
        Vassal vassal = Vassals()[0];
        Assert.Contains("ID: " + vassal.netId.Value + ", Name: Vassal(Clone)" + Environment.NewLine + Player.netId.Value, log.ToString());
    }

    [Fact]
    public void TouchMovesThePlayer()
    {
        Host("Plaza");
        Input.touches = new[] { new Touch { position = new Vector3(400, 500, 0), phase = TouchPhase.Ended } };
        Steps(60);
        Assert.InRange(Distance(Player.transform.position, new Vector3(0, 10 / 3f, 0)), 0, 0.01f);
    }

    [Fact]
    public void CommandSentToTheServerMovesTheVassal()
    {
        SovereignNetworkManager manager = Host("Plaza");
        Steps(5);
        Vassal vassal = Vassals()[0];
        var destination = new Vector3(-4, -3, 0);
        SingleAction action = ActionFactory.MoveAction(destination, Player.netId.Value);
        action.ActionTarget = vassal.netId.Value;
        Player.SendCommand(action);

        float closest = float.MaxValue;
        for (int i = 0; i < 60; i++)
        {
            Engine.Step(1 / 30f);
            closest = Math.Min(closest, Distance(vassal.transform.position, destination));
        }
        Assert.InRange(closest, 0, 1.5f);

        // a command in another player's name, or to no creature, is refused
        manager.GameRoom.AdmitPlayer(new NetworkConnection(), "Bo");
        Vassal bosVassal = Vassals().Single(other => other.Owner != Player.netId.Value);
        SingleAction forged = ActionFactory.MoveAction(destination, bosVassal.Owner);
        forged.ActionTarget = bosVassal.netId.Value;
        Player.SendCommand(forged);
        Assert.DoesNotContain(forged, bosVassal.creature.behavior.TaskList);
        action.ActionTarget = 999;
        Player.SendCommand(action);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void TeleportAsksTheMasterServerForTheCell()
    {
        SetCell(Scene.TeleportDestination, "{\"CellName\":\"North\"}");
        SovereignNetworkManager manager = Host("Plaza");
        Click(640, 480);
        Steps(60);
        Assert.True(UI_Actions.Instance.LoadingMenu.activeSelf);
        Assert.Empty(manager.GameRoom.GetPlayers());

        manager = Host("Plaza");
        UnityEngine.Object.FindObjectOfType<TeleportObject>().DestinationCellID = "Nowhere";
        Click(640, 480);
        Steps(60);
        Assert.Contains("Failed to teleport user 'Ana' to zone 'Nowhere': cell 'Nowhere' does not exist", log.ToString());
        Assert.Contains("Ana", manager.GameRoom.GetPlayers().Keys);
        Assert.False(UI_Actions.Instance.LoadingMenu.activeSelf);
    }

    [Fact]
    public void RpcSetCellNameRenamesTheClientsCell()
    {
        Host("Plaza");
        Player.RpcSetCellName("East");
        Assert.Equal("East", CellHelper.cell.CellName);
    }
}
