/*
 * Boots the game, loads an actor prefab into the Lua global actor and steps frames at 30 per
 * second to check the GameUtil move behaviours: a straight move, a jumping move, redirecting a
 * running move, and argument checks. Callbacks append what they receive to the Lua table calls, so
 * each test reads which callbacks ran and in what order.
 */
using System;
using LuaInterface;
using UnityEngine;
using Xunit;

public class MoveTests : IDisposable
{
    GameObject actor;

    public MoveTests()
    {
        GameBoot.Start();
        GameBoot.Run("actor = GameUtil.SyncLoad('actors/actor.prefab') calls = {}");
        actor = (GameObject)ResourceTests.Obj("actor");
    }

    public void Dispose() { GameBoot.Stop(); }

    static void Frames(float seconds)
    {
        // Runs round(seconds × 30) frames of 1/30 s each: 1 s runs 30 frames and 0.5 s runs 15.
        for (int i = 0; i < (int)Math.Round(seconds * 30); i++) Engine.Frame(1f / 30f);
    }

    static string Calls() { return GameBoot.Eval("table.concat(calls, ' ')"); }

    [Fact]
    public void MoveArrivesAndCallsBackOnce()
    {
        GameBoot.Run("GameUtil.AddMoveBehavior(actor, 0, {x = 3, y = 0, z = 0}, 2, function(s) table.insert(calls, s) end)");
        Frames(1f);
        // At speed 2 the actor covers 2 of the 3 units in the first second, compared to 3 decimal
        // places, and no callback has fired yet.
        Assert.Equal(2f, actor.transform.position.x, 3);
        Assert.Equal("", Calls());
        Frames(2f);
        Assert.Equal(new Vector3(3, 0, 0), actor.transform.position);
        Assert.Equal("0", Calls());
    }

    [Fact]
    public void SameSubtypeInterruptsAndDestroyClears()
    {
        GameBoot.Run(@"GameUtil.AddMoveBehavior(actor, 1, {x = 3, y = 0, z = 0}, 2, function(s) table.insert(calls, 'a' .. s) end)
            GameUtil.AddMoveBehavior(actor, 1, {x = 0, y = 0, z = 5}, 2, function(s) table.insert(calls, 'b' .. s) end)");
        // Starting a second move with the same subtype 1 calls the first move's callback at once
        // with 1, before any frame runs.
        Assert.Equal("a1", Calls());
        Frames(0.5f);
        // The second move goes along z at speed 2, so 0.5 s gives z = 1.
        Assert.Equal(1f, actor.transform.position.z, 3);
        UnityEngine.Object.Destroy(actor);
        Engine.Frame(0f);
        // Destroying the actor ends the second move without calling its callback.
        Assert.Equal("a1", Calls());
    }

    [Fact]
    public void HPMoveJumpsAboveTheStraightPathAndLands()
    {
        // bReUse, subtype, freefallDur, FlyUpDown, destPos, speed, bSkillMove, JumpSpeedV, JumpUpG, JumpDownG, JumpMaxTime, bFreefallVertdown, callback
        GameBoot.Run("GameUtil.AddHPMoveBehavior(actor, false, 0, 0, 0, {x = 4, y = 0, z = 0}, 2, false, 5, 10, 10, 0, true, function(s) table.insert(calls, s) end)");
        Frames(0.5f);
        Assert.True(actor.transform.position.y > 1f, "y " + actor.transform.position.y);
        Frames(2.5f);
        // The 4 units at speed 2 take 2 s, within the 3 s stepped.
        Assert.Equal(new Vector3(4, 0, 0), actor.transform.position);
        Assert.Equal("0", Calls());
    }

    [Fact]
    public void ChangeHPMoveBehParamRedirectsTheRunningMove()
    {
        GameBoot.Run("GameUtil.AddHPMoveBehavior(actor, false, 0, 0, 0, {x = 10, y = 0, z = 0}, 2, false, 0, 0, 0, 0, true, function(s) table.insert(calls, s) end)");
        Frames(0.5f);
        GameBoot.Run("GameUtil.ChangeHPMoveBehParam(actor, 0, 0, 0, {x = 1, y = 0, z = 2}, 4, false, true)");
        Frames(1f);
        // After 0.5 s at speed 2 the actor is at x = 1. The new target (1, 0, 2) is 2 units away,
        // which speed 4 covers in 0.5 s, so 1 s is enough, and the original callback fires once.
        Assert.Equal(new Vector3(1, 0, 2), actor.transform.position);
        Assert.Equal("0", Calls());
    }

    [Fact]
    public void BadArgumentsRaiseLuaErrorsThatPcallCatches()
    {
        GameBoot.SetGlobal("plain", new GameObject("plain"));
        GameBoot.Run(@"f = function() end
            r = {}
            local function try(...) local ok, e = pcall(...) table.insert(r, tostring(ok) .. ':' .. tostring(e)) end
            try(GameUtil.AddMoveBehavior, 1, 0, {x = 0, y = 0, z = 0}, 1)
            try(GameUtil.AddMoveBehavior, plain, 0, {x = 0, y = 0, z = 0}, 1)
            try(GameUtil.AddMoveBehavior, actor, 0, {x = 0, y = 0, z = 0}, 'fast')
            try(GameUtil.AddHPMoveBehavior, actor, false, 'run', 0, 0, {x = 0, y = 0, z = 0}, 1, false)
            try(GameUtil.AddHPMoveBehavior, actor, false, 0, 0, 0, {x = 0, y = 0, z = 0}, 1, false, 5, 10, 10, 0, true, 'cb')
            try(GameUtil.ChangeHPMoveBehParam, actor, 0, 0, 0, {x = 0, y = 0, z = 0}, 1, 'no', true)");
        // Each of the six calls fails and adds one entry. The messages name the function, the
        // 1-based parameter position and the expected type, except for the plain object, whose
        // error carries a traceback instead.
        Assert.Equal("6", GameBoot.Eval("#r"));
        string[] r = new string[6];
        for (int i = 0; i < 6; i++) r[i] = GameBoot.Eval("r[" + (i + 1) + "]");
        Assert.All(r, e => Assert.StartsWith("false:", e));
        Assert.Equal("false:AddMoveBehavior: param 1 must be gameobject", r[0]);
        Assert.Contains("traceback", r[1]);
        Assert.Equal("false:AddMoveBehavior: param 4 must be float(speed)", r[2]);
        Assert.Equal("false:AddHPMoveBehavior: param 3 must be number(eSubType)", r[3]);
        Assert.Equal("false:AddHPMoveBehavior: param 14 must be function(callback)", r[4]);
        Assert.Equal("false:ChangeHPMoveBehParam: param 7 must be bool(bSkillMove)", r[5]);
    }
}
