/*
 * Static tables map numeric IDs to scene objects and players; Creature.Awake registers itself in
 * the instance table. Lookups index the tables directly, so an unregistered ID throws
 * KeyNotFoundException instead of returning null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Sovereign.Creature;

namespace Sovereign {
	public static class CreatureManager  {
		//used in order to fetch the objects with a guid.
		public static Dictionary<uint, GameObject> m_instanceMap = new Dictionary<uint, GameObject> (); 
		public static Dictionary<uint, GameObject> m_networkIDMap = new Dictionary<uint, GameObject> (); 
		public static Dictionary<uint, UnetMsfPlayer> m_playerIDMap = new Dictionary<uint, UnetMsfPlayer> (); 

		//gets the gameobject based on instance
		public static GameObject GetCreature(uint InstanceID) {
			return m_instanceMap[InstanceID];
		}

		public static GameObject GetNetworkCreature(uint InstanceID) {
			return m_networkIDMap [InstanceID];
		}

		public static UnetMsfPlayer GetPlayerFromID(uint InstanceID) {
			return m_playerIDMap[InstanceID];
		}

		public static uint GetIDFromPlayer(UnetMsfPlayer player) {
			// Reverse lookup scans every entry; a player missing from the table yields the default
			// pair, so the result is 0.
			return m_playerIDMap.Where (r => r.Value == player).FirstOrDefault ().Key;
		}

		//gets the gameobject behavior based on instance
		public static Sovereign.Creature.Creature GetCreatureBase(uint InstanceID) {
			return m_instanceMap[InstanceID].GetComponent<Sovereign.Creature.Creature>();
		}

		public static Sovereign.Creature.NetworkCreature GetNetworkCreatureBase(uint InstanceID) {
			// Behavior.Move and Follow reach the path target and distance through this component.
			return m_networkIDMap [InstanceID].GetComponent<Sovereign.Creature.NetworkCreature> ();
		}
	}
}
