using UnityEngine;

using Sovereign.Creature;

namespace Sovereign {
	//Used by ActionGiver to create a SingleActionRequest
	public class ActionParameter {
		public string Key;
		public string Type;
		public int IntValue;
		public string StringValue;
		public float FloatValue;
	}
	//handles creating SingleAction
	public static class ActionFactory {
		//creates a new move action
		public static SingleAction MoveAction(Vector3 Target, uint ActionGiverID, int status = Constants.ACTIONSTART, int priority = 0) {
			// The priority argument is never applied; the action keeps its default priority until
			// Behavior assigns one.
			SingleAction action = new SingleAction(0) {
				ActionName = "Move",
				ActionRoutine = "Move",
				ActionTargetLocation = Target
			}; //creates a new action

			action.status = status;
			action.ActionGiver = ActionGiverID;

			return action;
		}

		//creates a new follow action
		public static SingleAction FollowAction(uint TargetID, uint ActionGiverID, int status = Constants.ACTIONSTART, int priority = 0) {
			// As with MoveAction, priority is ignored here and only status and giver are stored on
			// the new action.
			SingleAction action = new SingleAction(0) { 
				ActionName = "Follow",
				ActionRoutine = "Follow",
				ActionTargetInstance = TargetID
			};

			action.status = status;
			action.ActionGiver = ActionGiverID;

			return action;
		}
	}
}
