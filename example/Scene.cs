// The scene and the two prefabs that Unity loads these scripts from, built in code; the
// example program and the tests share it.
using Barebones.MasterServer;
using IsoTools;
using Sovereign;
using Sovereign.Creature;
using UnityEngine;

public static class Scene
{
    public static readonly Vector3 TeleportPosition = new Vector3(4, 3, 0);
    public const string TeleportDestination = "North";

    // What the spawner and the sign-in service would set: the server's cell and the signed-in account.
    public static void Build(string cellName, string username)
    {
        GameObject camera = Inactive("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<SmoothCamera2d>();
        camera.SetActive(true);

        new GameObject("Target");
        var cellRoot = new GameObject("Cell");
        new GameObject("World").AddComponent<IsoWorld>().transform.parent = cellRoot.transform;
        new GameObject("CellNetwork").AddComponent<CellNetworkBehavior>();

        GameObject network = Inactive("NetworkManager");
        var manager = network.AddComponent<SovereignNetworkManager>();
        manager.GameRoom = network.AddComponent<UnetGameRoom>();
        network.SetActive(true);

        GameObject master = new GameObject("MasterServer");
        master.AddComponent<MasterServerBehaviour>();
        master.AddComponent<GameClientModule>();

        GameObject loadingMenu = Inactive("LoadingMenu");
        new GameObject("UI").AddComponent<UI_Actions>().LoadingMenu = loadingMenu;
        new GameObject("Touch").AddComponent<Touch_Inputs>();

        GameObject teleport = new GameObject("Teleport");
        teleport.transform.position = TeleportPosition;
        teleport.AddComponent<TeleportObject>().DestinationCellID = TeleportDestination;
        teleport.AddComponent<Collider2D>().isTrigger = true;

        GameObject sovereign = Inactive("Sovereign");
        sovereign.AddComponent<PlayerNetworkBehaviour>();
        sovereign.AddComponent<Movement>();
        sovereign.AddComponent<IsoObject>();
        sovereign.AddComponent<Collider2D>();
        Resources.Add("Prefabs/Creature/Sovereign", sovereign, true);

        GameObject vassal = Inactive("Vassal");
        vassal.AddComponent<Vassal>();
        vassal.AddComponent<Movement>();
        vassal.AddComponent<IsoObject>();
        Resources.Add("Prefabs/Creature/Vassal", vassal, false);

        CellHelper.cell = new Cell { CellName = cellName };
        PlayerInfo.Instance.accInfo = new AccountInfoPacket { Username = username };
    }

    // Unity sets a scene object's fields before it wakes: build inactive, then activate.
    public static GameObject Inactive(string name)
    {
        var obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }
}
