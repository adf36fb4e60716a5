using System;
using UnityEngine;

namespace Sovereign
{
    //a task given to a creature, run by the routine that it names
    [Serializable]
    public class SingleAction : MJSON
    {
        [GizmoSerialize] public string ActionName;
        [GizmoSerialize] public string ActionRoutine;
        [GizmoSerialize] public Vector3 ActionTargetLocation;
        [GizmoSerialize] public uint ActionTargetInstance;
        [GizmoSerialize] public uint ActionTarget;
        [GizmoSerialize] public uint ActionGiver;
        [GizmoSerialize] public int status;
        [GizmoSerialize] public int Priority;
        [GizmoSerialize] public float TimeGiven;

        //the offset is added to the current time, so on equal priority the later action runs first
        public SingleAction(float time)
        {
            TimeGiven = Time.time + time;
        }

        //the same request: status, priority and time given don't count
        public override bool Equals(object obj)
        {
            var other = obj as SingleAction;
            return other != null && ActionRoutine == other.ActionRoutine && ActionGiver == other.ActionGiver
                && ActionTarget == other.ActionTarget && ActionTargetInstance == other.ActionTargetInstance
                && ActionTargetLocation.Equals(other.ActionTargetLocation);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ActionRoutine, ActionGiver, ActionTarget, ActionTargetInstance, ActionTargetLocation);
        }
    }
}
