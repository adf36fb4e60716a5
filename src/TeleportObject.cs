/*
 * When the local player's collider enters this trigger, shows the loading menu and sends the
 * master server a cell change request. The request holds the username, DestinationCellID and
 * position "0,0,0". On success it disconnects the UNet client. On failure it logs the error and
 * hides the loading menu.
 */
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.Networking;
using CellChangeRequestPacket = Sovereign.PacketTypes.PlayerInfoPacket;

public class TeleportObject : MonoBehaviour
{
    [SerializeField]
    public string DestinationCellID;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {

    }

	private void OnTriggerEnter2D( Collider2D collision)
	{
        // Only the local player starts a teleport, so other creatures can cross the trigger.
        if(collision.gameObject == PlayerInfo.Instance.LocalPlayer.gameObject)
        {
            UI_Actions.Instance.ShowLoadingMenu();

            var manager = FindObjectOfType<NetworkManager>();
            var packet = new CellChangeRequestPacket
                {
                    Username = PlayerInfo.Instance.accInfo.Username,
                    CellID = DestinationCellID,
                    CellPos = "0,0,0"
                };
            Msf.Client.Connection.SendMessage(GameClientModule.SRVChangeCellRequest, packet,
                (status, response) =>
                {
                    if (status != Barebones.Networking.ResponseStatus.Success)
                    {
                        Logs.Error(string.Format("Failed to teleport user '{0}' to zone '{1}': {2}", PlayerInfo.Instance.accInfo.Username, packet.CellID, response.AsString()));
                        UI_Actions.Instance.LoadingMenu.SetActive(false);
                        return;
                    }
                    // Disconnecting the client is the only step taken here once the server
                    // accepts.
                    manager.client.Disconnect();
                });
        }
	}
}
