using System.Linq;
using Barebones.MasterServer;
using Barebones.Networking;
using Sovereign;
using UnityEngine;

public partial class GameClientModule : ServerModuleBehaviour
{
    /// <summary>
    /// Client and server must use the same values for these codes.
    /// </summary>
    public const int SRVChangeCellRequest = 100; /// request from a client to another cell
    public const int CLIEnterWorldRequest = 101; /// client is requesting this specics cells zone
    public const int CLIGetCurrentZoneAccess = 102; /// client is requesting its current zone 
}
