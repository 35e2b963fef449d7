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
        /// Fills the global table named by package with the functions, creating the table when it
        /// is absent. A later entry with a duplicate name overwrites an earlier one.
        /// </summary>
        public static void LuaL_SetFuncs(IntPtr L, string package, LuaL_Reg[] funcs)
        {
            bool isnill = true;
            LuaDLL.lua_getglobal(L, package);
            if (LuaDLL.lua_isnil(L, -1))
            {
                // isnill ends up false exactly when the global was nil. Only that newly made table
                // is stored back as the global.
                isnill = false;
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
            }

            for (int i = 0; i < funcs.Length; ++i)
            {
                LuaDLL.lua_pushcfunction(L, funcs[i].func);
                LuaDLL.lua_setfield(L, -2, funcs[i].name);
            }

            if (!isnill)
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
