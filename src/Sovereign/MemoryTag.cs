using System.Collections.Generic;
using UnityEngine;

namespace Sovereign {
	//individual memory blocks that are stored in files	
	[System.Serializable]
	public class SingleMemory : MJSON { //contains a collection of MemoryTags
		/// <summary>
		/// Only the first constructor creates this list; the others store the passed list as is, so
		/// a null list throws on AddTag or lookup.
		/// </summary>
		[GizmoSerialize] private List<MemoryTag> Tags; //this can be a tag in a tag in its self
		[GizmoSerialize] private Vector3 Position;
		[GizmoSerialize] private int Cell;
		[GizmoSerialize] private bool CoreMemory;
		[GizmoSerialize] private Dictionary<string, int> EmotionalEffect;
		[GizmoSerialize] public int Strength;

		//memory id
		[GizmoSerialize] private System.Guid UniqID; //used for unique memory pairing

		public SingleMemory(int strength = 1000, bool core = false) {
			Strength = strength;
			CoreMemory = core;

			Tags = new List<MemoryTag> ();
			UniqID = System.Guid.NewGuid ();
		}

		public SingleMemory(List<MemoryTag> tags, bool core = false, int strength = 1000) {
			Tags = tags;

			CoreMemory = core;
			Strength = strength;
			UniqID = System.Guid.NewGuid ();
		}

		public SingleMemory(List<MemoryTag> tags, Vector3 position, int cell, bool core = false, int strength = 1000) {
			Tags = tags;
			Position = position;
			Cell = cell;

			CoreMemory = core;
			Strength = strength;
			UniqID = System.Guid.NewGuid ();
		}

		//add to existing
		public void AddTag(MemoryTag tag) {
			Tags.Add (tag);
		}

		//create new tag
		public void AddTag(string tag, string value) {
			MemoryTag newtag = new MemoryTag (tag, value);
			Tags.Add (newtag);
		}

		//create new tag
		public void AddTag(string tag, string value, Vector3 position = default(Vector3), int tagcell = 0, int scale = 1) {
			MemoryTag newtag = new MemoryTag (tag, value, position, tagcell, scale);
			Tags.Add (newtag);
		}

		public void SetStrength(int strength = 1000) {
			Strength = strength;
		}

		public bool CheckID(System.Guid guid) {
			return guid == UniqID;
		}

		public System.Guid GetID() {
			return UniqID;
		}

		//like find the followers of a god
		public MemoryTag FindMemoryTagByTag(string tag) { 
			foreach (MemoryTag memtag in Tags) {
				if (memtag.Tag == tag) {
					return memtag;
				}
			}

			return null;
		}

		//like find me the followers of a god
		public List<MemoryTag> FindMemoryTagsByTag(string tag) {
			List<MemoryTag> founds = new List<MemoryTag> ();
			foreach (MemoryTag memtag in Tags) {
				if (memtag.Tag == tag) {
					founds.Add (memtag);
				}
			}

			if (founds.Count > 0) {
				return founds;
			}

			return null;
		}

		//like find me the fact that there romeo loves juliet
		public MemoryTag FindMemoryTagByTagValuePair(string tag, string value) {
			foreach (MemoryTag memtag in Tags) {
				if (memtag.Tag == tag) {
					if (memtag.Value == value) {
						return memtag; //like the fact
					}
				}
			}

			return null;
		}

		//like find me the fact that there romeo loves juliet
		public List<MemoryTag> FindMemoryTagsByTagValuePair(string tag, string value) {
			List<MemoryTag> founds = new List<MemoryTag> ();
			foreach (MemoryTag memtag in Tags) {
				if (memtag.Tag == tag && memtag.Value == value) {
					founds.Add (memtag);
				}
			}

			if (founds.Count > 0) {
				return founds;
			}

			return null;
		}
	}

	//sub tag in a single memory
	[System.Serializable]
	public class MemoryTag : MJSON {
		
		[GizmoSerialize] public string Tag;
		[GizmoSerialize] public string Value;
		[GizmoSerialize] public Vector3 TagPosition;
		[GizmoSerialize] public int TagCell;

		[GizmoSerialize] public int Scale; //where the diffrence of the upper value is from the lower value (-/+)

		/// <summary>
		/// Position and cell keep their defaults of zero here; scale defaults to 1.
		/// </summary>
		public MemoryTag(string tag, string value) {
			Tag = tag;
			Value = value;
			Scale = 1;
		}

		public MemoryTag(string tag, string value, Vector3 position, int cell, int scale = 1) {
			Tag = tag;
			Value = value;
			TagPosition = position;
			TagCell = cell;
			Scale = scale;
		}
	}
}
