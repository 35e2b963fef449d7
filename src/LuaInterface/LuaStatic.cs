using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace LuaInterface
{
    /// <summary>
    /// The C# functions LuaState installs, and the objects handed to Lua: each is a userdata holding
    /// an id in objs, with the metatable its bound type (or nearest bound base) registered.
    /// </summary>
    public static class LuaStatic
    {
        public static readonly Dictionary<long, object> objs = new Dictionary<long, object>();
        static long s_nextId;

        const string ClassKey = "LuaInterface.class:";
        const string MetaKey = "LuaInterface.mt:";

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int panic(IntPtr L)
        {
            Debug.LogError("PANIC: unprotected error in call to Lua API (" + LuaDLL.lua_tostring(L, -1) + ")");
            return 0;
        }

        /// <summary>The arguments through tostring, tab-joined; raises the error tostring raised.</summary>
        static string JoinArgs(IntPtr L)
        {
            int n = LuaDLL.lua_gettop(L);
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i <= n; i++)
            {
                LuaDLL.lua_getglobal(L, "tostring");
                LuaDLL.lua_pushvalue(L, i);
                if (LuaDLL.lua_pcall(L, 1, 1, 0) != 0)
                {
                    LuaDLL.lua_error(L);
                }
                if (i > 1) sb.Append('\t');
                sb.Append(LuaDLL.lua_tostring(L, -1));
                LuaDLL.lua_pop(L, 1);
            }
            return sb.ToString();
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int print(IntPtr L)
        {
            Debug.Log(JoinArgs(L));
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int warn(IntPtr L)
        {
            Debug.LogWarning(JoinArgs(L));
            return 0;
        }

        /// <summary>Lua's pcall: true and the results, or false and the error value.</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int pcall(IntPtr L)
        {
            if (LuaDLL.lua_gettop(L) < 1)
            {
                LuaDLL.lua_pushstring(L, "bad argument #1 to 'pcall' (value expected)");
                return LuaDLL.lua_error(L);
            }
            int status = LuaDLL.lua_pcall(L, LuaDLL.lua_gettop(L) - 1, LuaDLL.LUA_MULTRET, 0);
            LuaDLL.lua_pushboolean(L, status == 0);
            LuaDLL.lua_insert(L, 1);
            return LuaDLL.lua_gettop(L);
        }

        /// <summary>A file name as given, else under the Lua folder of the data folder.</summary>
        static string LuaPath(string name)
        {
            return File.Exists(name) ? name : Path.Combine(Application.dataPath, "Lua", name);
        }

        /// <summary>Pushes the chunk of a file; false with the message pushed on failure.</summary>
        static bool LoadFile(IntPtr L, string name)
        {
            string path = LuaPath(name);
            if (!File.Exists(path))
            {
                LuaDLL.lua_pushstring(L, "cannot open " + name);
                return false;
            }
            return loadbuffer(L, File.ReadAllText(path), "@" + name) == 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int loadfile(IntPtr L)
        {
            if (LoadFile(L, LuaDLL.luaL_checkstring(L, 1)))
            {
                return 1;
            }
            LuaDLL.lua_pushnil(L);
            LuaDLL.lua_insert(L, -2);
            return 2;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int dofile(IntPtr L)
        {
            string name = LuaDLL.luaL_checkstring(L, 1);
            int n = LuaDLL.lua_gettop(L);
            if (!LoadFile(L, name) || LuaDLL.lua_pcall(L, 0, LuaDLL.LUA_MULTRET, 0) != 0)
            {
                return LuaDLL.lua_error(L);
            }
            return LuaDLL.lua_gettop(L) - n;
        }

        /// <summary>The C# searcher of require: module A.B is Lua/A/B.lua in the data folder.</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int loader(IntPtr L)
        {
            string name = LuaDLL.luaL_checkstring(L, 1);
            string file = name.Replace('.', '/') + ".lua";
            string path = Path.Combine(Application.dataPath, "Lua", file);
            if (!File.Exists(path))
            {
                LuaDLL.lua_pushstring(L, "\n\tno file '" + path + "'");
                return 1;
            }
            if (loadbuffer(L, File.ReadAllText(path), "@" + file) != 0)
            {
                string msg = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_pushstring(L, string.Format("error loading module '{0}' from file '{1}':\n\t{2}", name, path, msg));
                return LuaDLL.lua_error(L);
            }
            return 1;
        }

        /// <summary>The message handler of LuaState's calls: the message with the Lua traceback.</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int errorFunc_traceback(IntPtr L)
        {
            string msg = LuaDLL.lua_tostring(L, 1);
            traceback(L, msg ?? ("(error object is a " + LuaDLL.lua_typename(L, 1) + " value)"));
            return 1;
        }

        /// <summary>Pushes msg followed by the traceback of the running Lua stack.</summary>
        public static void traceback(IntPtr L, string msg)
        {
            LuaDLL.lua_getglobal(L, "debug");
            LuaDLL.lua_getfield(L, -1, "traceback");
            LuaDLL.lua_remove(L, -2);
            LuaDLL.lua_pushstring(L, msg);
            LuaDLL.lua_pushinteger(L, 1);
            if (LuaDLL.lua_pcall(L, 2, 1, 0) != 0)
            {
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_pushstring(L, msg);
            }
        }

        public static int loadbuffer(IntPtr L, string chunk, string name)
        {
            return LuaDLL.luaL_loadbuffer(L, chunk, name);
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int Debug_GetObjectCount(IntPtr L)
        {
            LuaDLL.lua_pushinteger(L, objs.Count);
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int Debug_LogError(IntPtr L)
        {
            Debug.LogError(LuaDLL.lua_tostring(L, 1));
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int Debug_LogWarning(IntPtr L)
        {
            Debug.LogWarning(LuaDLL.lua_tostring(L, 1));
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int Debug_LogInfo(IntPtr L)
        {
            Debug.Log(LuaDLL.lua_tostring(L, 1));
            return 0;
        }

        /// <summary>Pushes obj to Lua (null as nil) as a userdata holding its id in objs.</summary>
        public static void AddGameObject2Lua(IntPtr L, object obj)
        {
            if (obj == null)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            long id = ++s_nextId;
            objs[id] = obj;
            Marshal.WriteInt64(LuaDLL.lua_newuserdata(L, sizeof(long)), id);
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                LuaDLL.lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, MetaKey + t.FullName);
                if (LuaDLL.lua_istable(L, -1))
                {
                    LuaDLL.lua_setmetatable(L, -2);
                    return;
                }
                LuaDLL.lua_pop(L, 1);
            }
            LuaDLL.lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, MetaKey);
            if (!LuaDLL.lua_istable(L, -1))
            {
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
                LuaDLL.lua_pushcfunction(L, GameObjectGC);
                LuaDLL.lua_setfield(L, -2, "__gc");
                LuaDLL.lua_pushvalue(L, -1);
                LuaDLL.lua_setfield(L, LuaIndexes.LUA_REGISTRYINDEX, MetaKey);
            }
            LuaDLL.lua_setmetatable(L, -2);
        }

        /// <summary>The object a userdata made by AddGameObject2Lua stands for.</summary>
        public static bool GetObj(IntPtr ud, out object o)
        {
            o = null;
            return ud != IntPtr.Zero && objs.TryGetValue(Marshal.ReadInt64(ud), out o);
        }

        /// <summary>__gc of the handed-over objects: forgets the id.</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GameObjectGC(IntPtr L)
        {
            IntPtr ud = LuaDLL.lua_touserdata(L, 1);
            if (ud != IntPtr.Zero)
            {
                objs.Remove(Marshal.ReadInt64(ud));
            }
            return 0;
        }

        /// <summary>Records the table on top as t's class table; the table stays on the stack.</summary>
        public static void RegisterClassTable(IntPtr L, Type t)
        {
            LuaDLL.lua_pushvalue(L, -1);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_REGISTRYINDEX, ClassKey + t.FullName);
        }

        /// <summary>Pushes t's class table (nil if none).</summary>
        public static void GetClassTable(IntPtr L, Type t)
        {
            LuaDLL.lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, ClassKey + t.FullName);
        }

        /// <summary>
        /// When a base type of t has a class table, pushes a metatable whose __index is that table
        /// and returns true; else pushes nothing.
        /// </summary>
        public static bool GetClassMetatable(IntPtr L, Type t)
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                GetClassTable(L, b);
                if (LuaDLL.lua_istable(L, -1))
                {
                    LuaDLL.lua_newtable(L);
                    LuaDLL.lua_insert(L, -2);
                    LuaDLL.lua_setfield(L, -2, "__index");
                    return true;
                }
                LuaDLL.lua_pop(L, 1);
            }
            return false;
        }

        /// <summary>Records the table on top as the metatable of t's objects; the table stays on the stack.</summary>
        public static void RegisterUserdataMetatable(IntPtr L, Type t)
        {
            LuaDLL.lua_pushvalue(L, -1);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_REGISTRYINDEX, MetaKey + t.FullName);
        }

        public static void CheckFunction(IntPtr L, int idx)
        {
            if (!LuaDLL.lua_isfunction(L, idx))
            {
                LuaDLL.lua_pushstring(L, string.Format("bad argument #{0} (function expected, got {1})", idx, LuaDLL.lua_typename(L, idx)));
                LuaDLL.lua_error(L);
            }
        }

        /// <summary>A table's x, y and z fields.</summary>
        public static Vector3 ReadVector3FromLua(IntPtr L, int idx)
        {
            if (idx < 0 && idx > LuaIndexes.LUA_REGISTRYINDEX)
            {
                idx = LuaDLL.lua_gettop(L) + idx + 1;
            }
            LuaDLL.lua_getfield(L, idx, "x");
            LuaDLL.lua_getfield(L, idx, "y");
            LuaDLL.lua_getfield(L, idx, "z");
            Vector3 v = new Vector3(LuaDLL.lua_tofloat(L, -3), LuaDLL.lua_tofloat(L, -2), LuaDLL.lua_tofloat(L, -1));
            LuaDLL.lua_pop(L, 3);
            return v;
        }

        /// <summary>Forgets the objects handed to Lua.</summary>
        public static void Clear()
        {
            objs.Clear();
        }
    }
}
