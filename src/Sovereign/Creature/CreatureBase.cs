using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using Sovereign.Creature;

namespace Sovereign.Creature {
	//Base Creature:
	public class CreatureBase {

		public int Level;
		public int Exp;
		public int HP; //should not be full on creation

		public string Name;

		//assign with class constructor
		public Stats stats;
		public Body body;
		public Health health;
		public Wellness wellness;
		public Inventory inventory;
		public Memory memory;
		public Behavior behavior;
		public Personality personality;

		CreatureSerializer savedata;

		public uint InstanceID;
		public uint owner;

		/// <summary>
		/// Each part keeps a back reference to this creature, so stats must exist before Health
		/// reads Con.
		/// </summary>
		public CreatureBase() { 
			//assign with class constructor
			stats = new Stats(this);
			body = new Body(this);
			health = new Health(this);
			wellness = new Wellness(this);
			inventory = new Inventory(this);
			memory = new Memory(this);
			behavior = new Behavior(this);
			personality = new Personality(this);
		}

		public void Move(int status) {
			behavior.Move(status); //move routine
		}

		public void Follow(int status) {
			behavior.Follow(status);
		}




		/// <summary>
		/// Max health is Con times this; Con 12 gives 120.
		/// </summary>
		public static int HPPerCON = 10;

		public class Stats {
			private CreatureBase creature;

			public Dictionary<string, int> stats = new Dictionary<string, int>(); //stats
			public Dictionary<string, int> lvlbonus_stats = new Dictionary<string, int>(); //stat bonuses increased per level
			public Dictionary<string, int> statbonus = new Dictionary<string, int>(); //stat bonuses from magic or other things

			/// <summary>
			/// All three tables hold the same six keys; other stat names throw KeyNotFoundException
			/// in every accessor below.
			/// </summary>
			public Stats (CreatureBase Instance) {
				creature = Instance;
				stats.Add("Str", 0);
				stats.Add("Dex", 0);
				stats.Add("Con", 0);

				stats.Add("Int", 0);
				stats.Add("Wis", 0);
				stats.Add("Cha", 0);

				//more
				statbonus.Add("Str", 0);
				statbonus.Add("Dex", 0);
				statbonus.Add("Con", 0);

				statbonus.Add("Int", 0);
				statbonus.Add("Wis", 0);
				statbonus.Add("Cha", 0);

				//more
				lvlbonus_stats.Add("Str", 0);
				lvlbonus_stats.Add("Dex", 0);
				lvlbonus_stats.Add("Con", 0);

				lvlbonus_stats.Add("Int", 0);
				lvlbonus_stats.Add("Wis", 0);
				lvlbonus_stats.Add("Cha", 0);
			}

			public void SetPermanent(string stat, int amount) {
				stats [stat] = amount;
			}

			public void SetBonus(string stat, int amount) {
				statbonus [stat] = amount;
			}

			public void ModifyPermanent(string stat, int amount) {
				stats [stat] = stats [stat] + amount;
			}

			public void ModifyBonus(string stat, int amount) {
				statbonus [stat] = statbonus [stat] + amount;
			}

			/// <summary>
			/// Clears only the bonus; the permanent value stays.
			/// </summary>
			public void ResetStat(string stat) {
				statbonus [stat] = 0;
			}

			public int ReadBonus(string stat) {
				return statbonus [stat];
			}

			public int Readstat(string stat) {
				return stats [stat] + statbonus [stat];
			}

			/// <summary>
			/// Floor of (total minus 50) over 10: total 50 gives 0, 67 gives 1, 43 gives -1.
			/// </summary>
			public int StatCheck(string stat) {
				return Mathf.FloorToInt ((stats [stat] + statbonus [stat] - 50) / 10f);
			}

			/// <summary>
			/// Adds each level bonus to the permanent stat once per level; with all bonuses at 0
			/// only Level changes.
			/// </summary>
			public void LevelUp() {
				creature.Level++;
				foreach (KeyValuePair<string,int> entry in stats.ToList()) { //a copy: Unity's runtime throws when the enumerated table is written
					ModifyPermanent (entry.Key, lvlbonus_stats [entry.Key]);
				}
			}
		}

		public class Body {
			private CreatureBase creature;

			public Body (CreatureBase Instance) {
				creature = Instance;

			}
		}

		public class Health {
			private CreatureBase creature;

			//based on constitution
			private int _MaxHealth;

			public Health (CreatureBase Instance) {
				creature = Instance;

			}

			public int MaxHealth{
				get {
					return _MaxHealth;
				}
				// The assigned value is ignored; any set recomputes from current Con and bonus, so
				// "+= 1" just refreshes it.
				set {
					_MaxHealth = creature.stats.Readstat ("Con") * HPPerCON;
				}
			}

			/// <summary>
			/// HP can go below zero; nothing clamps it.
			/// </summary>
			public void Damage(int damagepoints) {
				creature.HP -= damagepoints;
				MaxHealth += 1; //should be set based on constitution
			}
		}


		public class Wellness {
			private CreatureBase creature;

			public Wellness (CreatureBase Instance) {
				creature = Instance;

			}
		}

		public class Inventory {
			private CreatureBase creature;

			public Inventory (CreatureBase Instance) {
				creature = Instance;

			}
		}

		public class Memory {
			public List<SingleMemory> Memories; //the maya memories in volition

			private CreatureBase creature;

			public Memory(CreatureBase Instance) {
				creature = Instance;

				Memories = new List<SingleMemory> ();
			}

			public SingleMemory AddMemory(){
				// Default strength 1000, not a core memory.
				SingleMemory newmemory = new SingleMemory(1000, false); //create the new memory with a default strength
				Memories.Add (newmemory);
				return newmemory;
			}

			public void AddMemory(SingleMemory _newmem){
				Memories.Add (_newmem);
			}

			public bool MemoryExists(Guid guid){
				foreach (SingleMemory mem in Memories) {
					if (mem.GetID () == guid) {
						return true;
					}
				}
				return false;
			}

			public bool MemoryExists(string tag, string value){
				foreach (SingleMemory mem in Memories) {
					if (mem.FindMemoryTagByTagValuePair (tag, value) != null) {
						return true;
					}
				}
				return false;
			}

			public SingleMemory GetMemoryByGUID(Guid guid) {
				foreach (SingleMemory mem in Memories) {
					if (mem.GetID () == guid) {
						return mem;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the first match in list order, or null.
			/// </summary>
			public SingleMemory GetMemoryByTagValuePair(string tag, string value){
				foreach (SingleMemory mem in Memories) {
					if (mem.FindMemoryTagByTagValuePair (tag, value) != null) {
						return mem;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns null rather than an empty list when nothing matches; callers must check for
			/// null.
			/// </summary>
			public List<SingleMemory> GetMemoriesByTagValuePair(string tag, string value){
				List<SingleMemory> founds = new List<SingleMemory> ();

				foreach (SingleMemory mem in Memories) {
					if (mem.FindMemoryTagByTagValuePair (tag, value) != null) {
						founds.Add (mem);
					}
				}
				if (founds.Count > 0) {
					return founds;
				}
				return null;
			}

			public List<SingleMemory> GetMemoriesByTag(string tag) {
				List<SingleMemory> founds = new List<SingleMemory> ();

				foreach (SingleMemory mem in Memories) {
					if (mem.FindMemoryTagByTag (tag) != null) {
						founds.Add (mem);
					}
				}
				if (founds.Count > 0) {
					return founds;
				}
				return null;
			}
		}

		public class Behavior {
			private CreatureBase creature;

			public delegate void BehaviorAction();

			public static event BehaviorAction OnRequest;
			public static event BehaviorAction BeginAction;

			public List<SingleAction> TaskList;
			public SingleAction CurrentTask;
			public SingleAction PrevTask;

			public bool TaskStarted;
			public bool TaskCompleted;

			public bool IsIdle; //true if there are no tasks in the SingleAction list

			//for movements
			public Vector3 prevpos;
			public float idleTimer;

			public Behavior(CreatureBase Instance) {
				creature = Instance;

				IsIdle = true;
				TaskList = new List<SingleAction>();
			}

			/// <summary>
			/// Lower numbers run first, so this is one past the last-running priority.
			/// </summary>
			public int AvailablePriority {
				get {
					return LowestPriority + 1;
				}
			}

			/// <summary>
			/// Starts at 0, so with no tasks or only negative priorities it returns 0.
			/// </summary>
			public int LowestPriority {
				get {
					int priority = 0;
					foreach (SingleAction task in TaskList) {
						if (task.Priority > priority) {
							priority = task.Priority;
						}
					}
					return priority;
				}
			}

			/// <summary>
			/// Starts at 100, so an empty list reports 100 and any priority above 100 is never
			/// reported.
			/// </summary>
			public int HighestPriority {
				get {
					int priority = 100;
					foreach (SingleAction task in TaskList) {
						if (task.Priority < priority) {
							priority = task.Priority;
						}
					}
					return priority;
				}
			}

			//Adds new task objects to the behavior list
			public void UpdateBehavior() {
				UpdateTaskList();
				if (CurrentTask != null) {
					//run action
					IsIdle = false;
					RunAction(CurrentTask);
				} else {	
					IsIdle = true;
				}
			}

			//determine whether or not someone can request

			public void GiveRequest(SingleAction action) {
				Debug.Log("Giver: " + action.ActionGiver);

				// An idle creature takes any start request; otherwise only the owner may stop or
				// start, and others queue at the back.
				if (IsIdle && action.status == Constants.ACTIONSTART) {
					
					action.Priority = HighestPriority; //set new priority of action

					NewAction (action);

					TaskStarted = true;
				} else if (action.ActionGiver == creature.owner) {

					action.Priority = HighestPriority; //set new priority of action
					if (action.status == Constants.ACTIONSTOP) {
						// Stop only applies when the request equals the running task.
						if(action.Equals(CurrentTask))
							StopAction (action);
					} else if (action.status == Constants.ACTIONSTART && !InTaskList(action)) {
						NewAction (action);
					}
				} else {
					action.Priority = AvailablePriority; //set new priority of action
					if(!InTaskList(action))
						NewAction (action);
				}	
					
			}

			//checks if task is in the task list
			public bool InTaskList(SingleAction task) {
				bool found = false;
				foreach (SingleAction action in TaskList) {
					if (action.Equals (task))
						found = true;
				}
				return found;
			}

			public void GivePriorityRequest(SingleAction action) {
				// Only the owner can push a task to the front; other givers are silently ignored.
				if (action.ActionGiver == creature.owner) {//check if the action commander is the owner of the creature
					action.Priority = HighestPriority; //set new priority of action
					// Shifts every queued task back by one before the new one is added at the
					// current front priority.
					MoveAllTasksDown();
					AddTask(action);
				}
			}

			//any new action should be given through here
			void NewAction(SingleAction action){
				AddTask (action);

				List<object> paramlist = new List<object> ();
				// Constants.ACTIONSTART tells the routine this is the start call.
				paramlist.Add (Constants.ACTIONSTART); //move key to the internal rep of creature

				//start new action
				CreatureAction.StartAction (creature, action.ActionRoutine, paramlist);
			}

			void RunAction(SingleAction action){
				List<object> paramlist = new List<object> ();
				paramlist.Add (Constants.ACTIONRUN); //move key to the internal rep of creature

				CreatureAction.RunAction (creature, action.ActionRoutine, paramlist);
			}

			public void StopAction(SingleAction action){ //should be gives as a single action for sanity
				List<object> paramlist = new List<object> ();
				paramlist.Add (Constants.ACTIONSTOP); //move key to the internal rep of creature

				//stop the action
				CreatureAction.EndAction (creature, action.ActionRoutine, paramlist);

				RemoveTask (action);
			}

			public void StopAllActions() {
				if(CurrentTask != null)
					StopAction (CurrentTask); //stop the current task
				// The stop call already removed the current task; this drops the rest without
				// calling their stop routines.
				TaskList.Clear();
				CurrentTask = null; //the stop above picked the next task from the rest
			}

			//run the task list
			public void UpdateTaskList() {
				if (TaskList.Count > 0) {
					// Renumbers so the front task sits at priority 1; e.g. priorities 4 and 6
					// become 1 and 3.
					if (HighestPriority > 1) {
						MoveAllTasksUp (HighestPriority - 1);
					}

					// Lowest priority wins; on ties the most recently given task runs first.
					List<SingleAction> prioritylist = TaskList.OrderBy(task => task.Priority).ThenByDescending (task => task.TimeGiven).ToList();
					SingleAction nexttask = prioritylist [0];
					if (!nexttask.Equals (CurrentTask)) {
						CurrentTask = nexttask;
					}

				} else {
					IsIdle = true;
				}
			}

			//gets a list of tasks by a priority
			public List<SingleAction> GetTasksByPriority(int priority) {
				List<SingleAction> found = new List<SingleAction>();
				foreach (SingleAction task in TaskList) {
					if (task.Priority == priority) {
						found.Add (task);
					}
				}
				return found;
			}

			//removes a task from the task list
			public void RemoveTask(SingleAction Task) {
				// Iterates a copy so removing from TaskList inside the loop does not break
				// enumeration.
				foreach (SingleAction task in TaskList.ToList()) {
					if (Task.Equals (task)) {
						//remove the task
						TaskList.Remove (task);
					}	
				}

				if (Task.Equals (CurrentTask)) {
					CurrentTask = null;
				}
				// Reselects the next current task after removal.
				UpdateTaskList ();
			}

			//ignores whether the current task is overriden
			public void AddTask(SingleAction Task) {
				// Re-adding an existing task removes and appends it, which also refreshes the
				// current task choice.
				if (InTaskList (Task)) {
					//remove the task
					RemoveTask(Task);
				}
				TaskList.Add (Task);
				UpdateTaskList ();
			}

			//moves all tasks in the lists up by 1, useful when new action is added
			public void MoveAllTasksDown(int amount = 1) {
				foreach(SingleAction action in TaskList) {
					action.Priority+=amount;
				}
			}

			//moves all tasks in the active list down by 1, useful when an action is finished and the lower priority ations need to get run
			public void MoveAllTasksUp(int amount = 1) {
				foreach(SingleAction action in TaskList) {
					action.Priority-=amount;
				}
			}

			public void Move(int status) { //pass in a SingleAction
				NetworkCreature creaturepointer = CreatureManager.GetNetworkCreatureBase(creature.InstanceID);
				GameObject gameobjectpointer = CreatureManager.GetNetworkCreature (creature.InstanceID);

				// Anything but start or run stops, matching the routine calls above.
				if (status == Constants.ACTIONSTART) { //start
					//pass the pathfinding target
					creaturepointer.PathTarget.transform.position = CurrentTask.ActionTargetLocation;

					creaturepointer.searcher.ForceSearchPath ();

				} else if (status == Constants.ACTIONRUN) { //run
					//run checks

					if (creaturepointer.distanceToTarget < 1.5f) {
						StopAction(CurrentTask);
					} else { //check for movement
						if ((gameobjectpointer.gameObject.transform.position - prevpos).magnitude < 0.0001f) {
							idleTimer += Time.deltaTime;
						} else {
							idleTimer = 0f;
						}


						// Standing still longer than 0.1 seconds of accumulated frame time ends
						// the move as stuck.
						if (idleTimer > 0.1f) {
							idleTimer = 0f;
							Debug.Log ("Idle Stop");
							StopAction (CurrentTask);
						}
					}

				} else { //stop
					// Stopping retargets the path to the creature's own position so it halts in
					// place.
					creaturepointer.PathTarget.transform.position = creaturepointer.transform.position;

					creaturepointer.searcher.ForceSearchPath ();
					IsIdle = true;
				}
			}

			public void Follow(int status) {
				SingleAction task = CurrentTask; //always reference the current task
				NetworkCreature creaturepointer = CreatureManager.GetNetworkCreatureBase(creature.InstanceID);
				uint target = task != null ? task.ActionTargetInstance : 0; //a stop with no current task has nothing to stop

				if (status == Constants.ACTIONSTART) { 

					//pass the pathfinding target
					creaturepointer.PathTarget.transform.position = CreatureManager.GetNetworkCreature (target).transform.position;

				} else if (status == Constants.ACTIONRUN) { //run

					//pass the pathfinding target
					creaturepointer.PathTarget.transform.position = CreatureManager.GetNetworkCreature (target).transform.position;

					// Beyond 2 units a new move order is queued toward the target's current
					// position.
					if (creaturepointer.distanceToTarget > 2f) {
						NewAction (ActionFactory.MoveAction (CreatureManager.GetNetworkCreature (target).transform.position, CurrentTask.ActionGiver, Constants.ACTIONSTART, CurrentTask.Priority));
					}


				} else if (CurrentTask != null) { //stop
					RemoveTask (CurrentTask);
				}
			}
		}

		public class Personality {
			private CreatureBase creature;

			public Personality (CreatureBase Instance) {
				creature = Instance;

			}
		}

		[Serializable]
		public class CreatureSerializer {
			/// <summary>
			/// The back reference is excluded from binary serialisation.
			/// </summary>
			[NonSerialized]
			private CreatureBase creature;
			public int _Level;
			public int _HP;
			public int _EXP;

			public string _Name;

			public int _InstanceID;
			public int _owner;

			public Dictionary<string, int> _stats; //stats
			public Dictionary<string, int> _lvlbonus_stats; //stat bonuses increased per level
			public Dictionary<string, int> _statbonus; //stat bonuses from magic or other things

			//memories
			public List<SingleMemory> _Memories;

			//behavior
			public List<SingleAction> _TaskList;
			public bool _isIdle;

			public bool _TaskStarted;
			public bool _TaskCompleted;
			public SingleAction _CurrentTask;
			public SingleAction _PrevTask;

			//movements
			public float _IdleTimer;

			public byte[] getBytes() {
				BinaryFormatter bf = new BinaryFormatter();
				using (var ms = new MemoryStream())
				{
					// BinaryFormatter needs every field type to be Serializable; SingleMemory,
					// MemoryTag and SingleAction are marked so.
					bf.Serialize(ms, this);
					return ms.ToArray();
				}
			}

			public String getJSON() {
				// JsonUtility skips Dictionary fields, so the stat tables do not appear in the
				// JSON.
				return JsonUtility.ToJson(this, true);
			}
		}

	}


}
