/*
 * Boots the game for each test and drives resource loading from Lua through GameUtil, then reads
 * the results back into C#. Obj evaluates a Lua expression and takes the C# object behind it, Text
 * reads a TextAsset's text, and FramesUntil advances frames until a Lua condition holds. The tests
 * cover async and sync loads from bundles, the response delay, cache clearing and bundle
 * unloading, immediate answers and the per-frame load time limit, and argument errors. Dispose
 * unloads every resource, deletes the bundle folder the tests write to and stops the game.
 */
using System;
using System.IO;
using System.Threading;
using LuaInterface;
using UnityEngine;
using Xunit;

public class ResourceTests : IDisposable
{
    const string Changing = "test/changing.txt";

    public ResourceTests() { GameBoot.Start(); }

    public void Dispose()
    {
        AssetUtility.ResourceManager.UnloadAllResources();
        string dir = Path.Combine(Application.dataPath, "Bundles", "test");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        GameBoot.Stop();
    }

    /// <summary>The C# object that a Lua expression gives.</summary>
    internal static object Obj(string expression)
    {
        // The value goes into a Lua global so it can be pushed onto the stack by name.
        GameBoot.Run("__obj = " + expression);
        LuaDLL.lua_getglobal(wLua.L.L, "__obj");
        object o;
        // The userdata on top of the stack is mapped back to the C# object it wraps.
        LuaStatic.GetObj(LuaDLL.lua_touserdata(wLua.L.L, -1), out o);
        // Popping the pushed value leaves the Lua stack as it was before the call.
        LuaDLL.lua_pop(wLua.L.L, 1);
        return o;
    }

    /// <summary>Runs frames, the file thread reading meanwhile, until the Lua condition holds.</summary>
    internal static void FramesUntil(string condition)
    {
        // At most 300 frames of 1/30 s, about 10 s of game time; the 1 ms sleep gives the file
        // thread time to read between frames.
        for (int i = 0; i < 300 && GameBoot.Eval(condition) != "true"; i++)
        {
            Thread.Sleep(1);
            Engine.Frame(1f / 30f);
        }
        // If the condition never holds, this assertion fails the test rather than letting it go
        // on.
        Assert.Equal("true", GameBoot.Eval(condition));
    }

    static string Text(string expression) { return ((TextAsset)Obj(expression)).text; }

    [Fact]
    public void ScriptsLoadResourcesAsyncAndSync()
    {
        var log = GameBoot.Log(() =>
        {
            GameBoot.Run(@"got = {}
                GameUtil.AsyncLoad('texts/hello.txt', function(a) got.text = a end)
                GameUtil.AsyncLoad('actors/actor.prefab', function(a) got.prefab = a end)
                GameUtil.AsyncLoad('texts/missing.txt', function(a) got.missing = (a == nil) end)
                answered = next(got) ~= nil
                sync = GameUtil.SyncLoad('texts/hello.txt')
                syncMissing = GameUtil.SyncLoad('texts/missing.txt')");
            // None of the three callbacks has run during the AsyncLoad calls themselves, so async
            // answers always come in later frames.
            Assert.Equal("false", GameBoot.Eval("answered"));
            FramesUntil("got.text ~= nil and got.prefab ~= nil and got.missing == true");
        }, LogType.Warning);

        Assert.Equal("Hello from a bundle.\n", Text("got.text"));
        Assert.Equal("Hello from a bundle.\n", Text("sync"));
        GameObject actor = (GameObject)Obj("got.prefab");
        Assert.Equal("actor", actor.name);
        Assert.NotNull(actor.GetComponent<ECObjectComponent>());
        // A missing file gives nil both to the async callback and as the sync result.
        Assert.Equal("true", GameBoot.Eval("syncMissing == nil"));
        // A failed load is not an error; it leaves these log lines, which the captured log is
        // checked for.
        Assert.Contains(log, l => l.StartsWith("LuaSyncLoadResource failed to load: texts/missing.txt"));
        Assert.Contains(log, l => l.StartsWith("LuaAsyncLoadResource failed to load: texts/missing.txt"));
    }

    [Fact]
    public void ResDelayHoldsFreshLoadsButNotCachedOnes()
    {
        try
        {
            // The first SyncLoad caches the text, so the AsyncLoad that follows can answer from
            // the cache.
            GameBoot.Run(@"GameUtil.SyncLoad('texts/hello.txt', false)
                GameUtil.SetResDelay(0.5, false)
                GameUtil.AsyncLoad('texts/hello.txt', function(a) cached = a end, false)
                cachedDuringCall = cached ~= nil
                GameUtil.AsyncLoad('actors/actor.prefab', function(a) fresh = a end)");
            // A cached resource answers inside the AsyncLoad call, even with the delay set.
            Assert.Equal("true", GameBoot.Eval("cachedDuringCall"));
            GameBoot.Run("delay, onCache = GameUtil.GetResDelay()");
            Assert.Equal("0.5 false", GameBoot.Eval("delay .. ' ' .. tostring(onCache)"));
            float start = Time.time;
            FramesUntil("fresh ~= nil");
            // The prefab is not cached, so its load is held by the delay; 0.25 s is checked, half
            // the 0.5 s set.
            Assert.True(Time.time - start >= 0.25f, "answered after " + (Time.time - start) + " s");
        }
        finally
        {
            // The delay is reset to 0 even if an assertion fails.
            GameBoot.Run("GameUtil.SetResDelay(0, false)");
        }
    }

    [Fact]
    public void UnloadingTheCacheReadsTheFileAgain()
    {
        string path = Path.Combine(Application.dataPath, "Bundles", Changing);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "one");
        Assert.Equal("one", Text("GameUtil.SyncLoad('" + Changing + "', false)"));
        File.WriteAllText(path, "two");
        // The file now holds "two", but the cached asset still gives "one".
        Assert.Equal("one", Text("GameUtil.SyncLoad('" + Changing + "', false)"));
        var log = GameBoot.Log(() => GameBoot.Run("GameUtil.PrintResourceCache()"));
        Assert.Contains(log, l => l.Contains(Changing));

        GameBoot.Run("GameUtil.ClearResourceCache()");
        // After the cache is cleared, the file is read again.
        Assert.Equal("two", Text("GameUtil.SyncLoad('" + Changing + "', false)"));
        File.WriteAllText(path, "three");
        // Unloading the bundle also drops the cached asset, so the async load below reads "three".
        GameBoot.Run("GameUtil.UnloadCachedBundleRecursively('" + Changing + "')");
        GameBoot.Run("GameUtil.AsyncLoad('" + Changing + "', function(a) got = a end, false)");
        FramesUntil("got ~= nil");
        Assert.Equal("three", Text("got"));
    }

    [Fact]
    public void ImmediateLoadsAnswerAtOnceAndTheTimeLimitSpreadsTheRest()
    {
        // The limit is saved so it can be restored in the finally block, since SetLoadTimeLimit
        // changes it.
        float limit = AssetUtility.ResourceLoader.LoadTimeLimit;
        try
        {
            GameBoot.Run(@"GameUtil.SetFileLoaderLowPriority(true)
                GameUtil.AsyncLoad('texts/hello.txt', function(a) immediate = a end, true, true, true)
                GameUtil.EnableCreateImmidiateThreshold(true)
                GameUtil.SetCreateImmidiateThreshold(1000)
                GameUtil.AsyncLoad('texts/hello.txt', function(a) small = a end, true, true, false)
                GameUtil.SetCreateImmidiateThreshold(10)
                GameUtil.AsyncLoad('texts/hello.txt', function(a) large = a end, true, true, false)
                GameUtil.EnableCreateImmidiateThreshold(false)
                GameUtil.SetLoadTimeLimit(0)
                n = 0
                for i = 1, 3 do GameUtil.AsyncLoad('texts/hello.txt', function() n = n + 1 end, true, true, false) end");
            // Only the immediate load and the one under the 1000 threshold answer inside the
            // calls, and the three counted loads have not answered yet.
            Assert.Equal("true true false 0", GameBoot.Eval("tostring(immediate ~= nil) .. ' ' .. tostring(small ~= nil) .. ' ' .. tostring(large ~= nil) .. ' ' .. n"));
            Engine.Frame(1f / 30f);
            // The first frame answers the load over the threshold, but with a time limit of 0 no
            // counted load has answered yet.
            Assert.Equal("true 0", GameBoot.Eval("tostring(large ~= nil) .. ' ' .. n"));
            for (int i = 1; i <= 3; i++)
            {
                Engine.Frame(1f / 30f);
                // With the limit at 0, one of the three counted loads answers per frame, so n goes
                // 1, 2, 3.
                Assert.Equal(i.ToString(), GameBoot.Eval("n"));
            }
        }
        finally
        {
            AssetUtility.ResourceLoader.LoadTimeLimit = limit;
            GameBoot.Run("GameUtil.SetFileLoaderLowPriority(false)");
        }
    }

    [Fact]
    public void AsyncLoadArgumentErrorsRaiseLuaErrors()
    {
        GameBoot.Run("ok1, err1 = pcall(GameUtil.AsyncLoad, {}, function() end)");
        GameBoot.Run("ok2, err2 = pcall(GameUtil.AsyncLoad, 1)");
        // Arguments of the wrong type raise Lua errors that pcall catches, with messages naming
        // the bad parameter.
        Assert.Equal("false LuaAsyncLoadResource: first param must be string", GameBoot.Eval("tostring(ok1) .. ' ' .. err1"));
        Assert.Equal("false LuaAsyncLoadResource: second param must be function", GameBoot.Eval("tostring(ok2) .. ' ' .. err2"));
    }
}
