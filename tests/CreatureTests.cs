using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Sovereign;
using Sovereign.Creature;
using UnityEngine;
using Xunit;

public class CreatureTests : TestScene
{
    [Fact]
    public void StatsAddBonusesCheckAndLevelUp()
    {
        var creature = new CreatureBase();
        CreatureBase.Stats stats = creature.stats;
        stats.SetPermanent("Str", 60);
        stats.ModifyPermanent("Str", 2);
        stats.SetBonus("Str", 5);
        stats.ModifyBonus("Str", -20);
        Assert.Equal(-15, stats.ReadBonus("Str"));
        Assert.Equal(47, stats.Readstat("Str"));
        Assert.Equal(-1, stats.StatCheck("Str"));
        stats.ResetStat("Str");
        Assert.Equal(62, stats.Readstat("Str"));
        stats.lvlbonus_stats["Str"] = 3;
        stats.LevelUp();
        Assert.Equal(1, creature.Level);
        Assert.Equal(65, stats.Readstat("Str"));
    }

    [Fact]
    public void DamageLowersHealthAndMaxHealthFollowsCon()
    {
        var creature = new CreatureBase { HP = 50 };
        creature.stats.SetPermanent("Con", 12);
        creature.health.Damage(20);
        Assert.Equal(30, creature.HP);
        Assert.Equal(120, creature.health.MaxHealth);
        creature.stats.SetBonus("Con", 3);
        creature.health.Damage(40);
        Assert.Equal(-10, creature.HP);
        Assert.Equal(150, creature.health.MaxHealth);
    }

    [Fact]
    public void MemoriesAreFoundByIdTagAndValue()
    {
        CreatureBase.Memory memory = new CreatureBase().memory;
        SingleMemory met = memory.AddMemory();
        met.AddTag("met", "Ana");
        var fought = new SingleMemory(500);
        fought.AddTag(new MemoryTag("fought", "Ana"));
        fought.AddTag("met", "Bo");
        memory.AddMemory(fought);

        Assert.True(memory.MemoryExists(fought.GetID()));
        Assert.True(memory.MemoryExists("fought", "Ana"));
        Assert.False(memory.MemoryExists("fought", "Bo"));
        Assert.Same(fought, memory.GetMemoryByGUID(fought.GetID()));
        Assert.Same(met, memory.GetMemoryByTagValuePair("met", "Ana"));
        Assert.Equal(new[] { fought }, memory.GetMemoriesByTagValuePair("met", "Bo"));
        Assert.Equal(new[] { met, fought }, memory.GetMemoriesByTag("met"));

        Assert.False(memory.MemoryExists(Guid.NewGuid()));
        Assert.Null(memory.GetMemoryByGUID(Guid.NewGuid()));
        Assert.Null(memory.GetMemoryByTagValuePair("met", "Cy"));
        Assert.Null(memory.GetMemoriesByTagValuePair("met", "Cy"));
        Assert.Null(memory.GetMemoriesByTag("loved"));
    }

    [Fact]
    public void TaskQueueFollowsOwnerAndPriority()
    {
        World();
        Vassal vassal = SpawnVassal(Vector3.zero);
        vassal.Owner = 7;
        CreatureBase.Behavior behavior = vassal.creature.behavior;

        SingleAction walk = ActionFactory.MoveAction(new Vector3(5, 0, 0), 7);
        behavior.GiveRequest(walk);
        Assert.Same(walk, behavior.CurrentTask);
        Assert.Equal(new Vector3(5, 0, 0), vassal.PathTarget.transform.position);
        Engine.Step(1 / 30f);

        SingleAction errand = ActionFactory.MoveAction(new Vector3(0, 5, 0), 9);
        behavior.GiveRequest(errand);
        behavior.GiveRequest(ActionFactory.MoveAction(new Vector3(0, 5, 0), 9));
        Assert.Same(walk, behavior.CurrentTask);
        Assert.Equal(2, behavior.TaskList.Count);

        behavior.GiveRequest(ActionFactory.MoveAction(new Vector3(5, 0, 0), 7, Constants.ACTIONSTOP));
        Assert.Same(errand, behavior.CurrentTask);
        Assert.Equal(1, errand.Priority);

        behavior.GivePriorityRequest(ActionFactory.MoveAction(new Vector3(0, -5, 0), 9));
        Assert.Single(behavior.TaskList);
        SingleAction urgent = ActionFactory.MoveAction(new Vector3(0, -5, 0), 7);
        behavior.GivePriorityRequest(urgent);
        Assert.Same(urgent, behavior.CurrentTask);
        Assert.Equal(2, errand.Priority);

        behavior.StopAllActions();
        Assert.Empty(behavior.TaskList);
        Assert.Null(behavior.CurrentTask);
    }

    [Fact]
    public void MoveAndFollowRoutinesWalkAndStop()
    {
        World();
        Vassal walker = SpawnVassal(Vector3.zero);
        walker.creature.behavior.GiveRequest(ActionFactory.MoveAction(new Vector3(6, 0, 0), 1));
        Vassal leader = SpawnVassal(new Vector3(0, 5, 0));
        Vassal follower = SpawnVassal(new Vector3(0, -1, 0));
        follower.creature.behavior.GiveRequest(ActionFactory.FollowAction(leader.netId.Value, 1));
        Steps(90);

        Assert.Null(walker.creature.behavior.CurrentTask);
        Assert.InRange(6 - walker.transform.position.x, 0, 1.5f);
        Assert.Equal("Follow", follower.creature.behavior.CurrentTask.ActionRoutine);
        Assert.InRange(leader.transform.position.y - follower.transform.position.y, 0, 1.5f);

        Vassal stuck = SpawnVassal(Vector3.zero);
        stuck.GetComponent<Movement>().speed = 0;
        stuck.creature.behavior.GiveRequest(ActionFactory.MoveAction(new Vector3(6, 0, 0), 1));
        Steps(5);
        Assert.Contains("Idle Stop", log.ToString());
        Assert.Empty(stuck.creature.behavior.TaskList);
        stuck.creature.Follow(Constants.ACTIONSTOP); // no current task: nothing to stop
    }

    [Fact]
    public void CreatureSaveHoldsMemoriesAndTasks()
    {
        var creature = new CreatureBase();
        creature.memory.AddMemory().AddTag("met", "Ana");
        var save = new CreatureBase.CreatureSerializer
        {
            _Name = "Wolf",
            _stats = creature.stats.stats,
            _Memories = creature.memory.Memories,
            _TaskList = new List<SingleAction> { ActionFactory.MoveAction(new Vector3(1, 2, 0), 3) }
        };

        var copy = (CreatureBase.CreatureSerializer)new BinaryFormatter().Deserialize(new MemoryStream(save.getBytes()));
        Assert.Equal(save._Memories[0].GetID(), copy._Memories[0].GetID());
        Assert.NotNull(copy._Memories[0].FindMemoryTagByTagValuePair("met", "Ana"));
        Assert.Equal(save._TaskList[0], copy._TaskList[0]);
        Assert.Equal(0, copy._stats["Con"]);

        string json = save.getJSON();
        Assert.Contains("\"_Name\": \"Wolf\"", json);
        Assert.Contains("\"ActionRoutine\": \"Move\"", json);
        Assert.DoesNotContain("_stats", json);
    }

    [Fact]
    public void OfflineCreatureJoinsWorldAndManager()
    {
        GameObject world = World();
        GameObject obj = Scene.Inactive("Wolf");
        var wolf = obj.AddComponent<Sovereign.Creature.Creature>();
        obj.AddComponent<Movement>();
        obj.SetActive(true);
        Engine.Step(1 / 30f);

        Assert.Same(world.transform, obj.transform.parent);
        Assert.Same(obj, CreatureManager.GetCreature(wolf.creature.InstanceID));
        Assert.Same(wolf, CreatureManager.GetCreatureBase(wolf.creature.InstanceID));
    }
}
