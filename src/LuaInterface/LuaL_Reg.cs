/*
 * Pairs Lua names with C# functions and installs a list of them into a named global table,
 * creating that table when the global is nil.
 */
using UnityEngine;
using System;

namespace LuaInterface
{
    public struct LuaL_Reg
    {
        private string name;
        private lua_CFunction func;

        public LuaL_Reg(string _name, lua_CFunction _func)
        {
            name = _name;
            func = _func;
        }

        /// <summary>
        /// Leaves the stack as it found it: an existing table is popped after filling, and a new
        /// one is consumed by lua_setglobal. A repeated name overwrites the earlier entry, and an
        /// empty array still turns a missing global into an empty table.
        /// </summary>
        public static void LuaL_SetFuncs(IntPtr L, string package, LuaL_Reg[] funcs)
        {
            bool exists = true;
            LuaDLL.lua_getglobal(L, package);
            if (LuaDLL.lua_isnil(L, -1))
            {
                // Only a newly made table is stored back as the global.
                exists = false;
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
            }

            for (int i = 0; i < funcs.Length; ++i)
            {
                LuaDLL.lua_pushcfunction(L, funcs[i].func);
                LuaDLL.lua_setfield(L, -2, funcs[i].name);
            }

            if (!exists)
            {
                LuaDLL.lua_setglobal(L, package);
            }
            else 
            {
                LuaDLL.lua_pop(L, 1);
            }
        }
    }
}
