using System;
using com.adjust.sdk;
using LuaInterface;
using Xunit;

public class AdjustTests : IDisposable
{
    readonly LuaState lua;
    IntPtr L { get { return lua.L; } }

    // Set up as EntryPoint does, less the native runtime and GameUtil.
    public AdjustTests()
    {
        wLua.L = lua = new LuaState();
        lua.RegisterCSFuncs();
        Assert.Equal(0, LuaDLL.lua_gettop(L));
        lua.Preload();
    }

    public void Dispose()
    {
        lua.Close();
        wLua.L = null;
    }

    string Run(string chunk)
    {
        Assert.True(lua.DoString(chunk + " result = tostring(result)"));
        LuaDLL.lua_getglobal(L, "result");
        string s = LuaDLL.lua_tostring(L, -1);
        LuaDLL.lua_pop(L, 1);
        return s;
    }

    [Fact]
    public void ScriptsReachTheStaticsThroughTheClassTable()
    {
        Assert.Equal("true|false", Run(@"
            local same = require 'com.adjust.sdk.Adjust' == Adjust and AdjustEvent == require 'com.adjust.sdk.AdjustEvent'
            Adjust.setEnabled(false)
            result = tostring(same) .. '|' .. tostring(Adjust.isEnabled())"));
        Adjust.setEnabled(true);
        Assert.Equal("true", Run("Adjust.getGoogleAdId(function(id) result = type(id) == 'string' and #id > 0 end)"));
    }

    [Fact]
    public void HandedOverObjectsUseTheirPropertiesAndMethodsUntilCollected()
    {
        Adjust adjust = new Adjust();
        AdjustEvent ev = new AdjustEvent("tok");
        int before = LuaStatic.objs.Count;
        LuaStatic.AddGameObject2Lua(L, adjust);
        LuaDLL.lua_setglobal(L, "a");
        LuaStatic.AddGameObject2Lua(L, ev);
        LuaDLL.lua_setglobal(L, "e");
        Assert.Equal("t|3|2", Run(@"
            a.appToken = 't'
            a.logLevel = 3
            e:setRevenue(1.5, 'EUR')
            result = a.appToken .. '|' .. a.logLevel .. '|' .. (Debug.GetObjectCount() - " + before + ")"));
        Assert.Equal("t", adjust.appToken);
        Assert.Equal(AdjustLogLevel.Info, adjust.logLevel);
        Assert.Equal(1.5, ev.Revenue);
        Assert.Equal("EUR", ev.Currency);
        Assert.Equal("0", Run("a, e = nil, nil collectgarbage() result = Debug.GetObjectCount() - " + before));
    }

    [Fact]
    public void AnInstanceGetterOnNilRaisesACatchableError()
    {
        Assert.Equal("false", Run("local ok, err = pcall(Adjust.get_appToken, nil) message = err result = ok"));
        LuaDLL.lua_getglobal(L, "message");
        string message = LuaDLL.lua_tostring(L, -1);
        LuaDLL.lua_pop(L, 1);
        Assert.StartsWith("nullobj call", message);
        Assert.Contains("stack traceback", message);
    }
}
