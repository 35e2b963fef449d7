/*
 * Exercises a bare LuaState without the game boot. The tests cover Preload's value types,
 * require's loader order against Application.dataPath, print and error logging, the function-info
 * calls after a failing pcall, the handed-over object count, registering C# functions into tables,
 * and how errors from C# handlers reach Lua. Results are read back through globals, and stack
 * heights are checked to show each call leaves the stack as expected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LuaStateTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own state, closed in
    /// Dispose.
    /// </summary>
    readonly LuaState lua = new LuaState();
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Saved so that Dispose can undo the require test's change to the process-wide dataPath.
    /// </summary>
    readonly string dataPath = Application.dataPath;
    IntPtr L { get { return lua.L; } }

    public LuaStateTests() { Application.logMessageReceived += OnLog; }
    void OnLog(string text, string stack, LogType type) { log.Add(type + ": " + text); }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Application.dataPath = dataPath;
        lua.Close();
    }

    string Global(string name)
    {
        LuaDLL.lua_getglobal(L, name);
        string s = LuaDLL.lua_tostring(L, -1);
        LuaDLL.lua_pop(L, 1);
        return s;
    }

    [Fact]
    public void PreloadMakesTheTypesAndVector3ReadsBack()
    {
        Assert.True(lua.Preload());
        // w is Vector2.y plus Rect.height: 6 + 4 = 10.
        Assert.True(lua.DoString("v = Vector3.new(1, 2, 3) r = Rect.new(1, 2, 3, 4) w = Vector2.new(5, 6).y + r.height"));
        LuaDLL.lua_getglobal(L, "v");
        Assert.Equal(new Vector3(1, 2, 3), LuaStatic.ReadVector3FromLua(L, -1));
        LuaDLL.lua_pop(L, 1);
        Assert.Equal("10", Global("w"));
        Assert.Equal(0, LuaDLL.lua_gettop(L));
    }

    [Fact]
    public void RequireTriesTheCSharpLoaderFirstAndReportsAMiss()
    {
        string root = Path.Combine(Path.GetTempPath(), "luastate-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "Lua", "M"));
        Directory.CreateDirectory(Path.Combine(root, "path", "M"));
        File.WriteAllText(Path.Combine(root, "Lua", "M", "N.lua"), "return 'cs'");
        File.WriteAllText(Path.Combine(root, "path", "M", "N.lua"), "return 'path'");
        Application.dataPath = root;
        try
        {
            // package.path points at the path folder, yet the result is 'cs', so the loader under
            // dataPath/Lua is asked before package.path.
            lua.DoString("package.path = '" + root.Replace('\\', '/') + "/path/?.lua' got = require 'M.N'");
            Assert.Equal("cs", Global("got"));
            lua.DoString("ok, err = pcall(require, 'Nope') ok = tostring(ok)");
            Assert.Equal("false", Global("ok"));
            // The miss message names the file the C# loader looked for under dataPath/Lua.
            Assert.Contains("no file '" + Path.Combine(root, "Lua", "Nope.lua") + "'", Global("err"));
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void PrintReachesTheLog()
    {
        lua.DoString("print('a', 1, nil, true)");
        // The arguments are joined with tabs, nil and true are shown as text, and the line arrives
        // at the Log level.
        Assert.Contains("Log: a\t1\tnil\ttrue", log);
    }

    [Fact]
    public void AFailingChunkIsLoggedWithTracebackAndLeavesTheStack()
    {
        // The 7 marks the stack height; after each failure the stack is back to this one value.
        LuaDLL.lua_pushinteger(L, 7);
        Assert.False(lua.DoString("local function inner() error('boom') end inner()"));
        Assert.Equal(1, LuaDLL.lua_gettop(L));
        string err = log.Find(s => s.StartsWith("Error:"));
        Assert.Contains("boom", err);
        Assert.Contains("stack traceback", err);
        // A chunk that does not compile fails the same way and leaves the stack the same.
        Assert.False(lua.DoString("this is not lua"));
        Assert.Equal(1, LuaDLL.lua_gettop(L));
    }

    [Fact]
    public void FunctionInfoNamesTheFailingFunctionAndRejectsOthers()
    {
        lua.DoString("function failing() error('bad') end");
        LuaDLL.lua_getglobal(L, "failing");
        LuaDLL.lua_pushvalue(L, -1);
        Assert.False(lua.PCallWithFunctionInfo(0, 0));
        // The pcall uses up the top copy and leaves the function below it plus the error message.
        Assert.Equal(2, LuaDLL.lua_gettop(L));
        string msg = LuaDLL.lua_tostring(L, -1);
        Assert.Contains("bad", msg);
        Assert.Contains("callback: function failing", msg);
        LuaDLL.lua_settop(L, 0);

        // No copy of the function below it, and a value below that is not a function.
        LuaDLL.lua_pushinteger(L, 7);
        LuaDLL.lua_getglobal(L, "failing");
        Assert.False(lua.PCallWithFunctionInfo(0, 0));
        Assert.Equal(2, LuaDLL.lua_gettop(L));
        Assert.Contains("callback: function failing", LuaDLL.lua_tostring(L, -1));
        LuaDLL.lua_settop(L, 1);
        LuaDLL.lua_getglobal(L, "failing");
        LuaDLL.lua_pushinteger(L, 1);
        // With one argument above the function, the profiled call still names the function in its
        // message.
        Assert.False(lua.PCallWithFunctionInfoAndProfile(1, 0));
        Assert.Contains("callback: function failing", LuaDLL.lua_tostring(L, -1));
        LuaDLL.lua_settop(L, 0);

        LuaDLL.lua_pushinteger(L, 3);
        // A non-function yields the text "not function", and the value is popped.
        Assert.Equal("not function", lua.GetFunctionInfo());
        Assert.Equal(0, LuaDLL.lua_gettop(L));
    }

    [Fact]
    public void DisposeClosesTheState()
    {
        LuaState other = new LuaState();
        other.Dispose();
        Assert.Equal(IntPtr.Zero, other.L);
    }

    [Fact]
    public void ObjectCountFollowsPushedObjectsUntilCollected()
    {
        lua.DoString("before = Debug.GetObjectCount()");
        LuaDLL.lua_newtable(L);
        // The string also counts as a handed-over object. The two values raise the count by 2
        // while the table holds them, and the count is back to 0 once the table is dropped and
        // collected.
        LuaStatic.AddGameObject2Lua(L, new object());
        LuaDLL.lua_rawseti(L, -2, 1);
        LuaStatic.AddGameObject2Lua(L, "text");
        LuaDLL.lua_rawseti(L, -2, 2);
        LuaDLL.lua_setglobal(L, "held");
        lua.DoString("during = Debug.GetObjectCount() - before held = nil collectgarbage() after = Debug.GetObjectCount() - before");
        Assert.Equal("2", Global("during"));
        Assert.Equal("0", Global("after"));
    }

    static int One(IntPtr L) { LuaDLL.lua_pushinteger(L, 1); return 1; }

    [Fact]
    public void SetFuncsFillsANewTableAndAddsToAnExistingOne()
    {
        LuaL_Reg[] funcs = { new LuaL_Reg("one", One) };
        // A missing global is created as a new table, while an existing table keeps its fields, so
        // the sum is 1 + 1 + 5 = 7.
        LuaL_Reg.LuaL_SetFuncs(L, "Fresh", funcs);
        Assert.Equal(0, LuaDLL.lua_gettop(L));
        lua.DoString("Old = { keep = 5 }");
        LuaL_Reg.LuaL_SetFuncs(L, "Old", funcs);
        Assert.Equal(0, LuaDLL.lua_gettop(L));
        lua.DoString("s = Fresh.one() + Old.one() + Old.keep");
        Assert.Equal("7", Global("s"));
    }

    static int Throws(IntPtr L) { throw new InvalidOperationException("managed failure"); }
    static int RaisesLuaError(IntPtr L) { LuaDLL.lua_pushstring(L, "lua failure"); return LuaDLL.lua_error(L); }
    static int ChecksString(IntPtr L) { LuaDLL.lua_pushstring(L, LuaDLL.luaL_checkstring(L, 1)); return 1; }

    [Fact]
    public void HandlerErrorsEndAsLuaErrorsThatPcallCatches()
    {
        LuaL_Reg.LuaL_SetFuncs(L, "T", new[] { new LuaL_Reg("throws", Throws), new LuaL_Reg("raises", RaisesLuaError), new LuaL_Reg("check", ChecksString) });
        Assert.True(lua.DoString(@"
            local a, ea = pcall(T.throws)
            local b, eb = pcall(T.raises)
            local c, ec = pcall(T.check, nil)
            local d, ed = pcall(T.check, 'fine')
            r = table.concat({tostring(a), ea, tostring(b), eb, tostring(c), ec, tostring(d), ed}, '|')"));
        // A managed exception's message, a lua_error message and luaL_checkstring's argument error
        // each come back as false plus that message from pcall, while a valid string passes
        // through.
        Assert.Equal("false|managed failure|false|lua failure|false|bad argument #1 (string expected, got nil)|true|fine", Global("r"));
    }
}
