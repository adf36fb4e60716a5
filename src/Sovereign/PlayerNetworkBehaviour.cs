/*
 * Networked player creature whose setup differs by side. On its own client it registers itself in
 * CreatureManager.m_networkIDMap under its netId, points the camera at itself and takes the
 * NetworkClient from the manager. It then registers cell handlers and sends message 103 with the
 * username, which the server answers with the cell details. On the server it maps its netId to
 * MsfPlayer and spawns a Vassal that is told to follow it. Only the local player turns touch
 * releases and left clicks into path searches, and SendCommand forwards actions to the server as
 * message 104.
 */
using Sovereign.Creature;
using UnityEngine;
using UnityEngine.Networking;

namespace Sovereign
{
    public class PlayerNetworkBehaviour : NetworkCreature
    {
        public NetworkClient client;
        public UnetMsfPlayer MsfPlayer;
        private IsoTools.IsoWorld IsoWorld;

        /// <summary>
        /// Stops a held left button from starting a new search every frame until GetMouseButtonUp
        /// clears it.
        /// </summary>
        private bool boolclick = false;

        // Use this for initialization
        private void Start()
        {


        }

        public override void OnStartClient()
        {
            base.OnStartClient();
        }

        public override void OnStartLocalPlayer()
        {

            // The netId value becomes the creature's InstanceID, the same key used in
            // m_networkIDMap below.
            creature.InstanceID = netId.Value;
            gameObject.transform.parent = CellHelper.world.transform;

            CreatureManager.m_networkIDMap[creature.InstanceID] = gameObject;

            Camera.main.GetComponent<SmoothCamera2d>().target = gameObject.transform;

            var networkObject = GameObject.Find("NetworkManager");
            // GameObject.Find returns null if no object is named "NetworkManager", so this line
            // would then throw.
            client = networkObject.GetComponent<SovereignNetworkManager>().client;


            // Handlers are registered before message 103 is sent, so the cell details sent back
            // can be received.
            CellHelper.RegisterHandlersForClient(client);

            PlayerInfo.Instance.LocalPlayer = gameObject.GetComponent<PlayerNetworkBehaviour>();

            //Sends a network message to the server. The player is loaded assuming the cell is cached on the server
            client.Send(103, new NetworkSystem.StringMessage(PlayerInfo.Instance.accInfo.Username));

            if (!isServer) //on a host, OnStartServer has already loaded the vassal
                LoadVassal();
        }

        public override void OnStartServer()
        {
            base.OnStartServer();

            Debug.Log("Player: " + netId.Value + " Spawned");

            // OnGetCommand uses this map to accept a command only when the giver's connection is
            // the one that sent it.
            CreatureManager.m_playerIDMap[netId.Value] = MsfPlayer;

            if (!Camera.main.GetComponent<SmoothCamera2d>().target) //a host's camera stays on its own player
                Camera.main.GetComponent<SmoothCamera2d>().target = gameObject.transform;
            // Called directly here because this code already runs on the server.
            CmdLoadVassal();
        }


        [Client]
        public void LoadVassal()
        {
            CmdLoadVassal();
        }

        [Server]
        private void CmdLoadVassal()
        {
            //Instantiate and spawn a vassal object in the server world
            GameObject vassal = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Creature/Vassal"), Vector3.zero, Quaternion.identity);
            var script = vassal.GetComponent<Vassal>();

            //Store NetworkID of owning player
            script.Owner = netId.Value;
            Debug.Log("Owner: " + script._owner);
            // NetworkServer.Spawn creates the vassal on connected clients as well.
            NetworkServer.Spawn(vassal);


            //Set active to start Behavior Tree
            vassal.SetActive(true);

            //Create and call a Follow command for the Vassal
            SingleAction action = ActionFactory.FollowAction(netId.Value, netId.Value, Constants.ACTIONSTART, 0);
            script.creature.behavior.GiveRequest(action);

        }

        private void OnEnable()
        {

            // UNet sets isLocalPlayer after OnEnable: every player subscribes, MoveToTarget checks it.


            Touch_Inputs.OnRelease += MoveToTarget;

        }

        private void OnDisable()
        {
            if (!isLocalPlayer)
                return;

            Touch_Inputs.OnRelease -= MoveToTarget;
        }


        public void MoveToTarget()
        {
            if (isLocalPlayer)
            {
                // Moves the path target to the world point under the released touch, then
                // recomputes the path toward it.
                PathTarget.transform.position = Camera.main.ScreenToWorldPoint(Touch_Inputs.Instance.touch_position);
                searcher.ForceSearchPath();
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Runs before the local-player check, so remote players' iso positions also follow
            // their transforms.
            FixTransform();

            if (!isLocalPlayer)
            {
                return;
            }

            // The functionality below is for stand alone, mouse based interface as oppossed to mobile touch.
            if (Input.GetMouseButtonDown(0) && !boolclick)
            {
                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                PathTarget.transform.position = mouseWorldPos;
                searcher.ForceSearchPath();
                boolclick = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                boolclick = false;
            }

            if (Input.GetMouseButtonDown(1))
            {
                // Debug dump on right click of every networked creature, its vassal owner if it
                // has one, and its creature owner.
                foreach(var obj in CreatureManager.m_networkIDMap)
                {
                    Debug.Log("ID: " + obj.Key + ", Name: " + obj.Value.name);
                    if(obj.Value.GetComponent<Vassal>() != null)
                    {
                        Debug.Log(obj.Value.GetComponent<Vassal>().Owner);
                    }Debug.Log(CreatureManager.GetNetworkCreatureBase(obj.Key).creature.owner);
                }
            }
        }

        public void SendCommand(SingleAction action)
        {
            // The full action travels as JSON in Action, and the server routes it by Target.
            MessageTypes.CommandMessage message = new MessageTypes.CommandMessage {GiverID = action.ActionGiver, Target = action.ActionTarget, Action = MJSONFunctions.JSONSerialize(action)};
            client.Send(104, message);
        }



        private void FixTransform()
        {
            // Keeps the IsoObject's iso coordinates in step with the Unity transform through
            // WorldToIsoXY.
            gameObject.GetComponent<IsoTools.IsoObject>().position = CellHelper.world.WorldToIsoXY(gameObject.transform.position);
        }

        private void CancelPath()
        {
            // Putting the target on the creature's own position makes the new path end where it
            // stands.
            searcher.target.position = gameObject.transform.position;
            searcher.ForceSearchPath();
        }

        [ClientRpc]
        public void RpcSetCellName(string name)
        {
            // Runs on every client and sets the cell name there.
            CellHelper.cell.CellName = name;
        }

        private void TransmitPosition()
        {
        }
    }
}
