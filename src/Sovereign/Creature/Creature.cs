using UnityEngine;

namespace Sovereign.Creature {
	//main monobehavior of the creature class, used by each creature object
	public class Creature : MonoBehaviour {

		public CreatureBase creature;

		//path alt target
		public GameObject PathTarget;
		public Movement searcher;

		public float distanceToTarget;

		protected void Awake() {
			creature = new CreatureBase ();

			//path alt target
			PathTarget = Instantiate(GameObject.Find("/Target")); //create a path target object for pathfinding to travel to

			searcher = gameObject.GetComponent<Movement> (); //set the pathfinder object reference
			searcher.target = PathTarget.transform;
			// The instance ID is cast from int to uint, so negative Unity instance IDs wrap to
			// large values.
			creature.InstanceID = (uint) gameObject.GetInstanceID ();
			CreatureManager.m_instanceMap[creature.InstanceID] = gameObject;

		}

		protected virtual void Start() {
			// generate object data
			gameObject.transform.parent = CellHelper.world.transform; //add create to the world object parent

			// Start runs after every Awake, so PathTarget already exists here.
			PathTarget.transform.position = gameObject.transform.position; //start the target in the same position as the creature
		}

		// Update is called once per frame
		void Update () {

		}

		void LateUpdate() {
			//flag last position
			creature.behavior.prevpos = gameObject.transform.position;
		}
	}
}
