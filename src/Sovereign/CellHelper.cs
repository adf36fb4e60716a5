/*
 * Holds the one cell shared by this process: the server sends a player message 103 with a cell
 * name and its zipped constructor. A client that registered its handlers overwrites the shared
 * cell with them and rebuilds it from the schema.
 */
using IsoTools;
using UnityEngine;
using UnityEngine.Networking;

namespace Sovereign
{
    public static class CellHelper
    {
        public static Cell cell = new Cell();

        //the scene's isometric world
        public static IsoWorld world
        {
            get { return Object.FindObjectOfType<IsoWorld>(); }
        }

        public static void RegisterHandlersForClient(NetworkClient client)
        {
            client.RegisterHandler(103, OnCellDetails);
        }

        //the server's reply to a client's 103
        public static void SendDetails(string cellName, UnetMsfPlayer player)
        {
            // The constructor sent is always the shared cell's, whatever cellName is passed.
            player.Connection.Send(103, new MessageTypes.CellDetails { CellName = cellName, jsonConstructor = cell.Constructor });
        }

        private static void OnCellDetails(NetworkMessage netmsg)
        {
            var details = netmsg.ReadMessage<MessageTypes.CellDetails>();
            cell.CellName = details.CellName;
            cell.Constructor = details.jsonConstructor;
            cell.LoadCell();
        }
    }
}
