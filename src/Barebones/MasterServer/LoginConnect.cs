using UnityEngine;
using UnityEngine.Networking;
using Barebones.Networking;
using UnityEngine.SceneManagement;

namespace Barebones.MasterServer
{
    /// <summary>
    /// Start and Update are empty, so this component does nothing.
    /// </summary>
    public class LoginConnect : MonoBehaviour
    {
        // Use this for initialization
        void Start () {
        }
        // Update is called once per frame
        void Update () {
        
        }
    }
}
