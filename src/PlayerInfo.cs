/*
 * Keeps per-client player state, including the local player and account info, in one lazily
 * created component that stays alive across scene loads.
 */
using UnityEngine;
using Sovereign;
using Barebones.MasterServer;

public class PlayerInfo : MonoBehaviour {
    public PlayerNetworkBehaviour LocalPlayer;
    public static PlayerInfo Instance
    {
        get
        {
            // The first access creates a new PlayerInfo GameObject and stores it; every later
            // access returns that same stored component.
            return _instance ?? (_instance = new GameObject("PlayerInfo").AddComponent<PlayerInfo>());
        }
    }

    public AccountInfoPacket accInfo;
    void Start()
    {
        DontDestroyOnLoad(this);
    }
    void Update()
    {

    }

    public string PlayerClient;
    private static PlayerInfo _instance;
}
