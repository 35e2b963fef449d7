/*
 * Pseudo-indices for the Lua registry, environment and globals, plus the two special results of
 * luaL_ref.
 */
using UnityEngine;

namespace LuaInterface 
{
    public sealed class LuaIndexes
    {
        public const int LUA_REGISTRYINDEX = -10000;
        public const int LUA_ENVIRONINDEX = -10001;
        public const int LUA_GLOBALSINDEX = -10002;
    }

    public sealed class LUAREF
    {
        public const int LUA_NOREF = -2;
        public const int LUA_REFNIL = -1;
    }
}
