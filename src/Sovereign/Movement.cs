using Sovereign.Creature;
using UnityEngine;

namespace Sovereign
{
    //walks its object toward the position that its target had at the last search
    public class Movement : MonoBehaviour
    {
        public Transform target;
        public float speed = 3f;

        private Vector3? destination;

        public void ForceSearchPath()
        {
            destination = target.position;
            Measure();
        }

        private void Update()
        {
            if (destination.HasValue)
            {
                Vector3 way = destination.Value - transform.position;
                way.z = 0;
                float step = speed * Time.deltaTime;
                transform.position += way.magnitude > step ? way * (step / way.magnitude) : way;
            }
            Measure();
        }

        //the XY distance to the target, which the creature's routines read
        private void Measure()
        {
            NetworkCreature networkCreature = GetComponent<NetworkCreature>();
            if (!networkCreature)
                return;
            Vector3 apart = target.position - transform.position;
            apart.z = 0;
            networkCreature.distanceToTarget = apart.magnitude;
        }
    }
}
