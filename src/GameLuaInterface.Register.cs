/*
 * Exposes a set of C# callbacks to Lua under the name "GameUtil" and holds static state shared by
 * the class's Lua-facing code. Each callback follows the Lua C-function convention: it reads its
 * arguments from the Lua stack by position, calls into a game system (iTween, EntryPoint, Adjust,
 * ResourceUpdate), and returns the number of values it pushed back. Register builds the
 * name-to-delegate table and installs it, so it must run on a Lua state before scripts call any
 * GameUtil function.
 */
using com.adjust.sdk;
using LuaInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;

public partial class GameLuaInterface
{
    /// <summary>
    /// Holds the registration table built by Register; as a static field it keeps the delegate
    /// objects reachable after Register returns.
    /// </summary>
    internal static LuaInterface.LuaL_Reg[] Lua_funcs = null;

    /// <summary>
    /// Stops every iTween on the GameObject passed as argument 1 and returns nothing to Lua.
    /// </summary>
    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int StopItween(IntPtr L)
    {
        // Argument 1 is expected to be userdata whose pointer LuaStatic.GetObj resolves to a
        // stored C# object, which is then cast to GameObject.
        IntPtr ptr = LuaDLL.lua_touserdata(L, 1);
        GameObject go = null;
        object o;
        if (LuaInterface.LuaStatic.GetObj(ptr, out o))
        {
            go = (GameObject)o;
        }
        else
        {
            // If the pointer does not resolve, a traceback is produced and a Lua error is raised
            // instead of calling iTween.
            LuaInterface.LuaStatic.traceback(L, "Lua traceback:");
            LuaInterface.LuaDLL.lua_error(L);
            return 1;
        }

        iTween.Stop(go);

        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int PlayFullScreenMovie(IntPtr L)
    {
        string url = LuaDLL.lua_tostring(L, 1);
        // lua_toboolean yields false for nil, so omitting argument 2 is the same as passing false.
        bool play_fwd = LuaDLL.lua_toboolean(L, 2);
        EntryPoint.Instance.PlayFullScreenMovie(url, play_fwd);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int AdjustRaiseEvent(IntPtr L)
    {
        string eventToken = LuaDLL.lua_tostring(L, 1);
        // Argument 1 is used as the Adjust event token, and a new AdjustEvent is tracked on every
        // call.
        Adjust.trackEvent(new AdjustEvent(eventToken));
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int IsCurrentServerExp(IntPtr L)
    {
        bool bExp = ResourceUpdate.IsCurrentServerExp();
        // Returns one boolean to Lua, taken from ResourceUpdate's current-server check.
        LuaDLL.lua_pushboolean(L, bExp);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int SaveCurrentServerInfo(IntPtr L)
    {
        // luaL_checkstring raises a Lua error when argument 1 or 2 is not a string or number, so a
        // bad call never reaches SaveCurrentServerInfo.
        string region = LuaDLL.luaL_checkstring(L, 1);
        string exp_server_url = LuaDLL.luaL_checkstring(L, 2);
        // A missing third argument reads as false.
        bool bNoUpdateMode = LuaDLL.lua_toboolean(L, 3);
        ResourceUpdate.SaveCurrentServerInfo(region, exp_server_url, bNoUpdateMode);
        return 0;
    }


    public static void Register(System.IntPtr L)
    {
        // Each entry pairs the Lua-visible name with its callback; a script calls, for example,
        // GameUtil.AsyncLoad to reach LuaAsyncLoadResource, so some Lua names differ from their C#
        // method names.
        Lua_funcs = new LuaInterface.LuaL_Reg[]
                        {
                                new LuaInterface.LuaL_Reg("GetCurCodeVersion",	    new LuaInterface.lua_CFunction( GetCurCodeVersion) ),
                                new LuaInterface.LuaL_Reg("SimuCrash",	            new LuaInterface.lua_CFunction( SimuCrash) ),
                                new LuaInterface.LuaL_Reg("Equals",	                new LuaInterface.lua_CFunction( Equals) ),

                                //异步加载资源接口
                                new LuaInterface.LuaL_Reg("PauseTrigger",           new LuaInterface.lua_CFunction(PauseTrigger)),
                                new LuaInterface.LuaL_Reg("SetDefaultSyncIO",       new LuaInterface.lua_CFunction(SetDefaultSyncIO)),
                                new LuaInterface.LuaL_Reg("SetDefaultCreateImmidiate", new LuaInterface.lua_CFunction(SetDefaultCreateImmidiate)),
                                new LuaInterface.LuaL_Reg("SetLoadTimeLimit",       new LuaInterface.lua_CFunction(SetLoadTimeLimit)),
                                new LuaInterface.LuaL_Reg("SetCreateImmidiateThreshold", new LuaInterface.lua_CFunction(SetCreateImmidiateThreshold)),
                                new LuaInterface.LuaL_Reg("EnableCreateImmidiateThreshold", new LuaInterface.lua_CFunction(EnableCreateImmidiateThreshold)),
                                new LuaInterface.LuaL_Reg("SetResDelay",		    new LuaInterface.lua_CFunction(SetResDelay) ),
                                new LuaInterface.LuaL_Reg("GetResDelay",		    new LuaInterface.lua_CFunction(GetResDelay) ),
                                new LuaInterface.LuaL_Reg("AsyncLoad",              new LuaInterface.lua_CFunction(LuaAsyncLoadResource)),
                                new LuaInterface.LuaL_Reg("SyncLoad",               new LuaInterface.lua_CFunction(LuaSyncLoadResource)),
                                new LuaInterface.LuaL_Reg("UnloadCachedBundleRecursively",  new LuaInterface.lua_CFunction(LuaUnloadCachedBundleRecursively)),
                                new LuaInterface.LuaL_Reg("PrintResourceCache",     new LuaInterface.lua_CFunction(PrintResourceCache)),
                                new LuaInterface.LuaL_Reg("ClearResourceCache",     new LuaInterface.lua_CFunction(ClearResourceCache)),
                                new LuaInterface.LuaL_Reg("SetFileLoaderLowPriority", new LuaInterface.lua_CFunction(SetFileLoaderLowPriority)),

                                //Actor Behavior
                                new LuaInterface.LuaL_Reg("AddMoveBehavior", new LuaInterface.lua_CFunction(AddMoveBehavior)),                                
                                new LuaInterface.LuaL_Reg("AddHPMoveBehavior", new LuaInterface.lua_CFunction(AddHPMoveBehavior)),
                                new LuaInterface.LuaL_Reg("ChangeHPMoveBehParam", new LuaInterface.lua_CFunction(ChangeHPMoveBehParam)),                                

                                new LuaInterface.LuaL_Reg("PlayFullScreenMovie", new LuaInterface.lua_CFunction(PlayFullScreenMovie)),

                                new LuaInterface.LuaL_Reg("AdjustRaiseEvent", new LuaInterface.lua_CFunction(AdjustRaiseEvent)),

                                new LuaInterface.LuaL_Reg("StopItween", new LuaInterface.lua_CFunction(StopItween)),

                                new LuaInterface.LuaL_Reg("IsCurrentServerExp", new LuaInterface.lua_CFunction(IsCurrentServerExp)),
                                new LuaInterface.LuaL_Reg("SaveCurrentServerInfo", new LuaInterface.lua_CFunction(SaveCurrentServerInfo)),
                        };

        // Installs every entry of Lua_funcs on L under the name GameUtil; calling Register again
        // rebuilds the array and replaces the field.
        LuaInterface.LuaL_Reg.LuaL_SetFuncs(L, "GameUtil", Lua_funcs);
    }

    private static bool m_bDefaultSyncIO;
    private static bool m_bDefaultCreateImmediate;

    /// <summary>
    /// Resource delay starts at zero seconds.
    /// </summary>
    private static float m_resDelay = 0.0f;
    private static bool m_resDelayOnCache = false;

    /// <summary>
    /// Starts null; nothing here creates the MD5 instance.
    /// </summary>
    private static MD5 m_md5 = null;
    
    private static bool m_bProtoStaticEnable = false;



    /// <summary>
    /// Pairs a type name with a count.
    /// </summary>
    private struct TypeNameCount
    {
        public String name;
        public int count;
    }

    /// <summary>
    /// Bit flags; each member is a distinct power of two, so they combine with bitwise OR, e.g.
    /// PERFORM_FLAGS_MOVE | PERFORM_FLAGS_DIR = 0x06, and a flag is tested with a bitwise AND.
    /// </summary>
    public enum PERFORM_FLAGS
    {
        PERFORM_FLAGS_TARGET_LIST = 0x01,
        PERFORM_FLAGS_MOVE = 0x02,
        PERFORM_FLAGS_DIR = 0x04,
        PERFORM_FLAGS_PERSIST_MOVE = 0x08,
        PERFORM_FLAGS_DISPLAYE = 0x10,
        PERFORM_FLAGS_TIME_CHANGED = 0x20,
        PERFORM_FLAGS_1ST_PERFORM = 0x40,
    }

    /// <summary>
    /// Maps an Int32 protocol key to an Int32 value; proto_times below maps the same kind of key to
    /// a double.
    /// </summary>
    static Dictionary<Int32, Int32> protocols = new Dictionary<Int32, Int32>();
    static Dictionary<Int32, double> proto_times = new Dictionary<Int32, double>();
    /// <summary>
    /// Code version number held as a static Int32, starting at 8.
    /// </summary>
    static Int32 CUR_CODE_VERSION = 8;
    /// <summary>
    /// Shared static lookup from string to Transform; as a static, its contents persist across
    /// calls.
    /// </summary>
    static Dictionary<string, Transform> s_child_transmap = new Dictionary<string, Transform>(); 
    static List<Transform> s_bone_list = new List<Transform>();
    /// <summary>
    /// File stream and binary writer/reader for protocol data, all null until assigned.
    /// </summary>
    static FileStream proto_fs = null;
    static BinaryWriter proto_bw = null;
    static BinaryReader proto_br = null;
}
