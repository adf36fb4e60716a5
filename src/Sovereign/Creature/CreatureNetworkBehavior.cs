/*
 * Sets up a networked creature in the isometric world. Awake gives each creature its own copy of
 * the scene's /Target object as the path target for its Movement component. When it starts on a
 * client or the server, it records its network id, moves under the world object, and registers in
 * CreatureManager's id-to-object map. Each frame it converts its Unity position to isometric
 * coordinates through the world.
 */
using UnityEngine;
using UnityEngine.Networking;
using IsoTools;
using UnityEngine.UI;

namespace Sovereign.Creature
{
    public class NetworkCreature : NetworkBehaviour {
        private NetworkCreatureBase _creature;

        public NetworkCreatureBase creature
        {
            // Builds an empty NetworkCreatureBase on first read, so this getter never returns null
            // unless null was assigned through the setter.
            get { return _creature ?? (_creature = new NetworkCreatureBase()); }
            set { _creature = value; }
        }

        // Use this for initialization
        public GameObject PathTarget;
        public Movement searcher;
        public float distanceToTarget;
        private void Awake()
        {
            // Instantiate makes a clone, so creatures do not share and move one target. This needs
            // a root object named Target in the scene.
            PathTarget = Instantiate(GameObject.Find("/Target"));
            searcher = gameObject.GetComponent<Movement>();
            searcher.target = PathTarget.transform;
            // The target starts where the creature stands.
            PathTarget.transform.position = gameObject.transform.position;
        }

        public override void OnStartClient()
        {
            creature.InstanceID = netId.Value;
            gameObject.transform.parent = CellHelper.world.transform;
            // Assigning through the indexer replaces any object already stored under this id.
            CreatureManager.m_networkIDMap[creature.InstanceID] = gameObject;
        }

        public override void OnStartServer()
        {
            creature.InstanceID = netId.Value;
            gameObject.transform.parent = CellHelper.world.transform;
            CreatureManager.m_networkIDMap[creature.InstanceID] = gameObject;
        }

        // Update is called once per frame
        private void Update()
        {
            FixTransform();
        }

        private void LateUpdate()
        {
        }

        void FixTransform()
        {
            // This recomputes the IsoObject position from the transform on every frame.
            gameObject.GetComponent<IsoObject>().position = CellHelper.world.WorldToIsoXY(gameObject.transform.position);
        }
    }


    public class NetworkCreatureBase : CreatureBase
    {
    }
}
