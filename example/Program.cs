// Runs the game as Unity would from its scene: starts the host, admits the signed-in player,
// clicks where it is told and steps frames, printing where the player, its vassals and the camera stand.
using System;
using System.Globalization;
using System.Linq;
using Sovereign;
using Sovereign.Creature;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 4)
        {
            Console.WriteLine("usage: dotnet run --project example -- <cell> <player> <screen x> <screen y>");
            return 2;
        }
        Scene.Build(args[0], args[1]);
        var manager = UnityEngine.Object.FindObjectOfType<SovereignNetworkManager>();
        manager.StartHost();
        Engine.Step(1 / 30f);
        manager.GameRoom.AdmitPlayer(manager.client.connection, args[1]);

        Input.mousePosition = new Vector3(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture), 0);
        Input.mouseButtonsDown[0] = true;
        Console.WriteLine("click at " + Input.mousePosition);
        for (int frame = 1; frame <= 150; frame++)
        {
            Engine.Step(1 / 30f);
            if (frame % 30 != 0)
                continue;
            Console.WriteLine(string.Format("{0:F1}s: cell {1}, player {2}, vassals {3}, camera {4}, players in the game room {5}",
                Time.time, CellHelper.cell.CellName, PlayerInfo.Instance.LocalPlayer.transform.position,
                string.Join(" ", CreatureManager.m_networkIDMap.Values.Where(obj => obj.GetComponent<Vassal>() != null).Select(obj => obj.transform.position)),
                Camera.main.transform.position, manager.GameRoom.GetPlayers().Count));
        }
        return 0;
    }
}
