using System;
using System.Collections.Generic;
using System.IO;
using Sovereign;
using Sovereign.Creature;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and a stopped server, with the log captured.
public abstract class TestScene
{
    protected readonly StringWriter log = new StringWriter();

    protected TestScene()
    {
        Reset();
        Console.SetOut(log);
    }

    private static void Reset()
    {
        Engine.Clear();
        NetworkServer.Shutdown();
        CreatureManager.m_instanceMap.Clear();
        CreatureManager.m_networkIDMap.Clear();
    }

    protected static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(1 / 30f);
    }

    // The target that creatures clone and the world they are parented to, as the scene holds them.
    protected static GameObject World()
    {
        new GameObject("Target");
        return new GameObject("World").AddComponent<IsoTools.IsoWorld>().gameObject;
    }

    // A vassal spawned on the server and woken, as CmdLoadVassal makes one.
    protected static Vassal SpawnVassal(Vector3 position)
    {
        GameObject obj = Scene.Inactive("Vassal");
        obj.transform.position = position;
        var vassal = obj.AddComponent<Vassal>();
        obj.AddComponent<Movement>();
        obj.AddComponent<IsoTools.IsoObject>();
        NetworkServer.Spawn(obj);
        obj.SetActive(true);
        return vassal;
    }

    protected static void SetCell(string name, string schema)
    {
        PostgreSQLHandler.Query("INSERT INTO cells VALUES (@name, @schema) ON CONFLICT (\"cellName\") DO UPDATE SET \"cellSchema\" = @schema;",
            new Dictionary<string, object> { { "name", name }, { "schema", schema } });
    }

    // The example's start on a new scene: the host and its first frame, then the player admitted.
    protected static SovereignNetworkManager Host(string cellName, bool admit = true)
    {
        Reset();
        Scene.Build(cellName, "Ana");
        var manager = UnityEngine.Object.FindObjectOfType<SovereignNetworkManager>();
        manager.StartHost();
        Engine.Step(1 / 30f);
        if (admit)
            manager.GameRoom.AdmitPlayer(manager.client.connection, "Ana");
        return manager;
    }
}
