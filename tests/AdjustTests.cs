/*
 * Boots the game through GameBoot before each test and stops it after, then drives the Adjust
 * bindings from Lua. The tests cover static calls reached through GameUtil, the global class
 * tables and require, and C# objects handed to Lua whose property writes land on the C# side and
 * are released when collected. A nil receiver ends as a Lua error.
 */
using System;
using com.adjust.sdk;
using LuaInterface;
using Xunit;

public class AdjustTests : IDisposable
{
    // Booted through EntryPoint: native runtime, state, GameUtil, bindings, Preload.
    public AdjustTests() { GameBoot.Start(); }
    public void Dispose() { GameBoot.Stop(); }

    [Fact]
    public void ScriptsReachTheStaticsThroughTheClassTable()
    {
        // The booted state starts with an empty Lua stack, so boot left nothing on it.
        Assert.Equal(0, LuaDLL.lua_gettop(wLua.L.L));
        GameBoot.Run("GameUtil.AdjustRaiseEvent('abc')");
        Assert.Equal("abc", Adjust.TrackedEvents[Adjust.TrackedEvents.Count - 1].Token);

        Assert.Equal("true", GameBoot.Eval("require 'com.adjust.sdk.Adjust' == Adjust and AdjustEvent == require 'com.adjust.sdk.AdjustEvent'"));
        GameBoot.Run("Adjust.setEnabled(false)");
        Assert.Equal("false", GameBoot.Eval("Adjust.isEnabled()"));
        Adjust.setEnabled(true);
        // gotId already reads true right after the chunk returns, so the callback has run by then.
        GameBoot.Run("Adjust.getGoogleAdId(function(id) gotId = type(id) == 'string' and #id > 0 end)");
        Assert.Equal("true", GameBoot.Eval("gotId"));
    }

    [Fact]
    public void HandedOverObjectsUseTheirPropertiesAndMethodsUntilCollected()
    {
        Adjust adjust = new Adjust();
        AdjustEvent ev = new AdjustEvent("tok");
        string before = GameBoot.Eval("Debug.GetObjectCount()");
        GameBoot.SetGlobal("a", adjust);
        GameBoot.SetGlobal("e", ev);
        GameBoot.Run("a.appToken = 't' a.logLevel = 3 e:setRevenue(1.5, 'EUR')");
        // The two handed-over objects raise the count by exactly 2, and the logLevel 3 written
        // from Lua reads back as AdjustLogLevel.Info on the C# side.
        Assert.Equal("t|3|2", GameBoot.Eval("a.appToken .. '|' .. a.logLevel .. '|' .. (Debug.GetObjectCount() - " + before + ")"));
        Assert.Equal("t", adjust.appToken);
        Assert.Equal(AdjustLogLevel.Info, adjust.logLevel);
        Assert.Equal(1.5, ev.Revenue);
        Assert.Equal("EUR", ev.Currency);
        GameBoot.Run("a, e = nil, nil collectgarbage()");
        Assert.Equal(before, GameBoot.Eval("Debug.GetObjectCount()"));
    }

    [Fact]
    public void AnInstanceGetterOnNilRaisesACatchableError()
    {
        GameBoot.Run("ok, err = pcall(Adjust.get_appToken, nil)");
        Assert.Equal("false", GameBoot.Eval("ok"));
        string message = GameBoot.Eval("err");
        Assert.StartsWith("nullobj call", message);
        Assert.Contains("stack traceback", message);
    }
}
