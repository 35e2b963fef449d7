using System;
using LuaInterface;
using LuaGenerated.Luacom.Luaadjust.Luasdk;

namespace LuaGenerated
{
    /// <summary>Runs every generated binding through the three phases, each phase for all of them.</summary>
    public static class Lua_Register
    {
        public static void Initialize(IntPtr L)
        {
            foreach (LuaInitializeType phase in new[] { LuaInitializeType.LUA_ADD_TYPE_NAME, LuaInitializeType.LUA_REGISTER, LuaInitializeType.LUA_SET_MTLINK })
            {
                LuaAdjust.Initialize(L, phase);
                LuaAdjustEvent.Initialize(L, phase);
            }
        }
    }
}
