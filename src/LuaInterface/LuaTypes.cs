using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LuaInterface
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int lua_CFunction(IntPtr L);

    /// <summary>Marks a static method that native code calls back (needed by AOT builds).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    /// <summary>A Lua error in flight: its value is on top of the Lua stack.</summary>
    public class NavtiveLuaException : Exception
    {
        public NavtiveLuaException() : base("Lua error") { }
        public NavtiveLuaException(string message) : base(message) { }
    }

    /// <summary>The phases a generated binding runs through, in the order Lua_Register runs them.</summary>
    public enum LuaInitializeType
    {
        LUA_ADD_TYPE_NAME,
        LUA_REGISTER,
        LUA_SET_MTLINK,
    }

    public static class Funcs
    {
        /// <summary>The object a handed-over userdata at idx stands for; null for anything else.</summary>
        public static object GetObj(IntPtr L, int idx)
        {
            object o;
            if (LuaDLL.lua_type(L, idx) == LuaDLL.LUA_TUSERDATA && LuaStatic.GetObj(LuaDLL.lua_touserdata(L, idx), out o))
            {
                return o;
            }
            return null;
        }
    }

    /// <summary>The bound types by short name; a short name is global only when one type has it.</summary>
    public class LuaStringToTypeMapper
    {
        public static readonly LuaStringToTypeMapper Instance = new LuaStringToTypeMapper();

        readonly Dictionary<string, HashSet<Type>> types = new Dictionary<string, HashSet<Type>>();

        public void AddClassType(Type t)
        {
            HashSet<Type> set;
            if (!types.TryGetValue(t.Name, out set))
            {
                types[t.Name] = set = new HashSet<Type>();
            }
            set.Add(t);
        }

        public bool IsValidTypeShortName(string name)
        {
            HashSet<Type> set;
            return types.TryGetValue(name, out set) && set.Count == 1;
        }

        public void Clear()
        {
            types.Clear();
        }
    }

    /// <summary>A value kept in the Lua registry.</summary>
    public class LuaRegistryRef
    {
        int reference = LUAREF.LUA_NOREF;

        /// <summary>Pops the value on top into the registry.</summary>
        public static LuaRegistryRef CreateRef(IntPtr L)
        {
            LuaRegistryRef r = new LuaRegistryRef();
            r.reference = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            return r;
        }

        public void PushValue(IntPtr L)
        {
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, reference);
        }

        public void Unref(IntPtr L)
        {
            LuaDLL.luaL_unref(L, LuaIndexes.LUA_REGISTRYINDEX, reference);
            reference = LUAREF.LUA_NOREF;
        }
    }
}
