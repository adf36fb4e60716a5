using Sovereign.Creature;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Sovereign;

public class SovereignNetworkManager : NetworkManager
{
    public UnetGameRoom GameRoom;


    private void Awake()
    {

        // Without a GameRoom nothing is registered: joins spawn no player and messages 103 and 104
        // go unhandled.
        if (GameRoom == null)
        {
            Debug.LogError("Game Room property is not set on NetworkManager");
            return;
        }

        GameRoom.PlayerJoined += OnNewPlayerJoined;
        // Ids 103 and 104 must match what PlayerNetworkBehaviour sends.
        NetworkServer.RegisterHandler(103, OnPlayerLoaded);
        NetworkServer.RegisterHandler(104, OnGetCommand);
    }


    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);
        GameRoom.ClientDisconnected(conn);
    }


    #region User Action Handlers

    /// <summary>
    /// MsfPlayer has to be set before AddPlayerForConnection, because the spawn calls
    /// OnStartServer, which stores it in the player ID map.
    /// </summary>
    private void OnNewPlayerJoined(UnetMsfPlayer player)
    {
        var go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Creature/Sovereign"));
        // Parented beside the world; the owning client moves it under the world in
        // OnStartLocalPlayer.
        go.gameObject.transform.parent = CellHelper.world.transform.parent;

        // Setting player for this object to inform about authority (will receive command messages) etc
        go.GetComponent<PlayerNetworkBehaviour>().MsfPlayer = player;

        // Adding this object to player as a character (which player will control)
        NetworkServer.AddPlayerForConnection(player.Connection, go.gameObject, 0);

    }


    //When a player sends a Player Programs LOADVASSALCELL message, Send back the cell details.
    //The player object will be set up after it receives the myID message
    protected void OnPlayerLoaded(NetworkMessage netmsg)
    {
        var username = netmsg.ReadMessage<NetworkSystem.StringMessage>().value;
        Dictionary<string, UnetMsfPlayer> players = GameRoom.GetPlayers();
        UnetMsfPlayer player;
        // A miss leaves player null, so an unknown username gets no details.
        players.TryGetValue(username, out player);
        if (player != null)
        {
                CellHelper.SendDetails(CellHelper.cell.CellName, player);
        }
        else
            Debug.Log("No player for SendDetails");
    }


    #endregion

    private void OnPlayerLeft(UnetMsfPlayer player)
    {

    }

    #region Update Animations/Actions Handlers

    //When the server receives a command for an individual creature, pass command to correct NetworkCreature
    void OnGetCommand(NetworkMessage netmsg)
    {
        var CommandMessage = netmsg.ReadMessage<MessageTypes.CommandMessage>();

        SingleAction Command = new SingleAction(0f);
        // Fields from the JSON overwrite the fresh action's defaults.
        MJSONFunctions.JSONDeserialize(Command, CommandMessage.Action);

        //only the sender's own player may give it, to a creature that the server holds
        UnetMsfPlayer giver;
        if (!CreatureManager.m_playerIDMap.TryGetValue(Command.ActionGiver, out giver) || giver.Connection != netmsg.conn
            || !CreatureManager.m_networkIDMap.ContainsKey(CommandMessage.Target))
            return;

        // The creature is found by the message's Target, not the action's ActionTarget.
        var creature = CreatureManager.GetNetworkCreatureBase(CommandMessage.Target);
        creature.creature.behavior.GiveRequest(Command);
    }
    #endregion



}
