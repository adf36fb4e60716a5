/*
 * Serves the master server's change-cell request: Initialize binds the handler, which reads the
 * requested cell ID from a PlayerInfoPacket and looks it up in the cells table. If a row matches,
 * it responds with the ID and Success; otherwise it responds with an error text and Failed.
 */
using System.Collections.Generic;
using Barebones.MasterServer;
using Barebones.Networking;
using Sovereign;

public partial class GameClientModule
{
    public override void Initialize(MasterServerBehaviour server)
    {
        server.SetHandler(SRVChangeCellRequest, OnChangeCellRequest);
    }

    //a client may change to a cell that has a row in the cells table
    private void OnChangeCellRequest(IncomingMessage message)
    {
        var packet = message.Deserialize(new PacketTypes.PlayerInfoPacket());
        var parameters = new Dictionary<string, object> { { "cellName", packet.CellID } };
        var cells = PostgreSQLHandler.Query("SELECT \"cellName\" FROM cells WHERE \"cellName\" = @cellName;", parameters);
        if (cells.Rows.Count > 0)
            message.Respond(packet.CellID, ResponseStatus.Success);
        else
            message.Respond(string.Format("cell '{0}' does not exist", packet.CellID), ResponseStatus.Failed);
    }
}
