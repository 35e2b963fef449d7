/*
 * Boots the game from an entry script and checks that stopping it closes the Lua state and clears
 * the instance. It then calls GameUtil statics from Lua: equality of handed-over objects, saving
 * server info, stopping tweens and playing a movie.
 */
using System;
using System.IO;
using LuaInterface;
using UnityEngine;
using Xunit;

public class GameStartTests : IDisposable
{
    public void Dispose() { GameBoot.Stop(); }

    [Fact]
    public void EntryPointRunsTheEntryScriptAndClosesTheState()
    {
        string script = Path.GetTempFileName();
        File.WriteAllText(script, "print('booted', GameUtil.GetCurCodeVersion())");
        var log = GameBoot.Log(() => GameBoot.Start(script));
        // print joins its arguments with a tab, and the code version reads 8.
        Assert.Contains("booted\t8", log);
        Assert.NotNull(wLua.L);
        GameBoot.Stop();
        Assert.Null(wLua.L);
        Assert.Null(EntryPoint.Instance);
    }

    [Fact]
    public void GameUtilOtherCallsFromLua()
    {
        GameBoot.Start();
        Assert.Equal("8", GameBoot.Eval("GameUtil.GetCurCodeVersion()"));

        GameObject a = new GameObject("a"), b = new GameObject("b");
        GameBoot.SetGlobal("a", a);
        GameBoot.SetGlobal("b", b);
        Assert.Equal("true", GameBoot.Eval("GameUtil.Equals(a, a)"));
        Assert.Equal("false", GameBoot.Eval("GameUtil.Equals(a, b)"));

        GameBoot.Run("GameUtil.SaveCurrentServerInfo('eu', 'http://exp.example', true)");
        Assert.Equal("true", GameBoot.Eval("GameUtil.IsCurrentServerExp()"));
        // Leaving out the third argument reads back as not experimental.
        GameBoot.Run("GameUtil.SaveCurrentServerInfo('eu', '')");
        Assert.Equal("false", GameBoot.Eval("GameUtil.IsCurrentServerExp()"));
        Assert.Equal("false", GameBoot.Eval("pcall(GameUtil.SaveCurrentServerInfo)"));

        a.AddComponent<iTween>();
        a.AddComponent<iTween>();
        GameBoot.Run("GameUtil.StopItween(a)");
        // Destroy only queues the tweens, so one frame must run before they are gone.
        Engine.Frame(0f);
        Assert.Empty(a.GetComponents<iTween>());

        var log = GameBoot.Log(() => GameBoot.Run("GameUtil.PlayFullScreenMovie('intro.mp4', true)"));
        Assert.Contains(log, l => l.Contains("intro.mp4"));
    }
}
