using System;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

/// <summary>Boots the game through EntryPoint as a scene would, and runs Lua in the booted state.</summary>
static class GameBoot
{
    public static EntryPoint Start(string entryScript = null)
    {
        Stop();
        EntryPoint ep = new GameObject("EntryPoint").AddComponent<EntryPoint>();
        ep.entryScript = entryScript;
        Engine.Frame(0f);
        return ep;
    }

    public static void Stop()
    {
        if (EntryPoint.Instance != null)
        {
            UnityEngine.Object.Destroy(EntryPoint.Instance.gameObject);
            Engine.Frame(0f);
        }
    }

    /// <summary>Runs a chunk; throws with the logged error when it fails.</summary>
    public static void Run(string chunk)
    {
        Log(() => { if (!wLua.L.DoString(chunk)) throw new Exception("Lua failed"); }, LogType.Error);
    }

    /// <summary>Hands the object to Lua as a handed-over object under a global name.</summary>
    public static void SetGlobal(string name, object o)
    {
        LuaStatic.AddGameObject2Lua(wLua.L.L, o);
        LuaDLL.lua_setglobal(wLua.L.L, name);
    }

    /// <summary>The value of a Lua expression, through tostring.</summary>
    public static string Eval(string expression)
    {
        Run("__eval = tostring(" + expression + ")");
        LuaDLL.lua_getglobal(wLua.L.L, "__eval");
        string s = LuaDLL.lua_tostring(wLua.L.L, -1);
        LuaDLL.lua_pop(wLua.L.L, 1);
        return s;
    }

    /// <summary>The log lines of the given levels that the action wrote.</summary>
    public static List<string> Log(Action action, params LogType[] types)
    {
        List<string> lines = new List<string>();
        Application.LogCallback cb = (text, stack, type) =>
        {
            if (types.Length == 0 || Array.IndexOf(types, type) >= 0) lines.Add(text);
        };
        Application.logMessageReceived += cb;
        try
        {
            action();
        }
        catch (Exception e)
        {
            throw new Exception(e.Message + ": " + string.Join("\n", lines), e);
        }
        finally
        {
            Application.logMessageReceived -= cb;
        }
        return lines;
    }
}
