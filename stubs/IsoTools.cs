// Stand-in for IsoTools: the isometric world and the objects placed in it.
using UnityEngine;

namespace IsoTools
{
    public class IsoWorld : MonoBehaviour
    {
        // Tiles one unit wide and half a unit high on screen.
        public Vector3 WorldToIsoXY(Vector3 position)
        {
            return new Vector3(position.x + 2 * position.y, 2 * position.y - position.x, 0);
        }
    }

    public class IsoObject : MonoBehaviour
    {
        public Vector3 position;
    }
}
