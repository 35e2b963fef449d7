/*
 * Binds the Lua 5.1 C API through P/Invoke and wraps its macros and size_t or lua_Integer values
 * in plain C# types. C# delegates reach Lua through lua_pushcfunction: WrapperOf makes one cached
 * native-callable wrapper per delegate, and the wrapper runs the delegate inside Invoke. C# code
 * raises a Lua error by pushing the error value and throwing NavtiveLuaException, as lua_error,
 * luaL_checkstring and wlua_error do. Invoke turns that exception, or any other, into a native
 * lua_error. wlua_init runs embedded Lua source that defines the index helpers and
 * FormatFunctionInfo as globals.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
    /// <summary>
    /// The Lua 5.1 C API (Debian's liblua5.1), its macros, and the wrapper that keeps Lua errors and
    /// managed exceptions on their own sides of the native frames.
    /// </summary>
    public static class LuaDLL
    {
        /// <summary>
        /// Library name handed to the runtime's native loader for every import below.
        /// </summary>
        const string LUADLL = "lua5.1";

        /// <summary>
        /// Passed as nresults to lua_pcall to keep every result, as pcall and dofile in LuaStatic
        /// do.
        /// </summary>
        public const int LUA_MULTRET = -1;
        /// <summary>
        /// These match lua_type's return values; LUA_TNONE is what it gives for an index with no
        /// stack slot, and lua_typename indexes its name array by them.
        /// </summary>
        public const int LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3,
            LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8;

        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr luaL_newstate();
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void luaL_openlibs(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_close(IntPtr L);
        /// <summary>
        /// Kept private: the public lua_atpanic takes a delegate and keeps it alive.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_atpanic")] static extern IntPtr native_atpanic(IntPtr L, IntPtr panicf);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_gettop(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_settop(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushvalue(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_remove(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_insert(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_type(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_isnumber")] static extern int native_isnumber(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_isstring")] static extern int native_isstring(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_isuserdata")] static extern int native_isuserdata(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern double lua_tonumber(IntPtr L, int idx);
        /// <summary>
        /// lua_Integer is ptrdiff_t in 5.1, so IntPtr has its width on both 32- and 64-bit
        /// processes; lua_tointeger narrows it to int.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_tointeger")] static extern IntPtr native_tointeger(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_toboolean")] static extern int native_toboolean(IntPtr L, int idx);
        /// <summary>
        /// The out length lets lua_tostring decode exactly len bytes, so embedded zero bytes
        /// survive.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_objlen")] static extern UIntPtr native_objlen(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_touserdata(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushnil(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushnumber(IntPtr L, double n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushinteger")] static extern void native_pushinteger(IntPtr L, IntPtr n);
        /// <summary>
        /// The length is passed explicitly, so the array needs no zero terminator; Lua copies the
        /// bytes.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] static extern void lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushboolean")] static extern void native_pushboolean(IntPtr L, int b);
        /// <summary>
        /// Keys are marshalled as zero-terminated UTF-8, so a key containing a zero character is
        /// cut there.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_getfield(IntPtr L, int idx, [MarshalAs(UnmanagedType.LPUTF8Str)] string k);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_rawgeti(IntPtr L, int idx, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_newuserdata")] static extern IntPtr native_newuserdata(IntPtr L, UIntPtr size);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_settable(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_setfield(IntPtr L, int idx, [MarshalAs(UnmanagedType.LPUTF8Str)] string k);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_rawseti(IntPtr L, int idx, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_setmetatable(IntPtr L, int idx);
        /// <summary>
        /// Returns 0 on success; errfunc 0 means no message handler, so the raw error value is left
        /// on top.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);
        /// <summary>
        /// Private on purpose: only Invoke calls it, once no managed catch block is active.
        /// </summary>
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_error")] static extern int native_error(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern int luaL_ref(IntPtr L, int t);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] public static extern void luaL_unref(IntPtr L, int t, int r);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)] static extern int luaL_loadbuffer(IntPtr L, byte[] buff, UIntPtr sz, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

        // 5.1 macros and typed forms of the calls above.
        public static bool lua_isnumber(IntPtr L, int idx) { return native_isnumber(L, idx) != 0; }
        /// <summary>
        /// Lua semantics: true for numbers as well, since they convert to strings.
        /// </summary>
        public static bool lua_isstring(IntPtr L, int idx) { return native_isstring(L, idx) != 0; }
        /// <summary>
        /// True for light userdata as well as full userdata.
        /// </summary>
        public static bool lua_isuserdata(IntPtr L, int idx) { return native_isuserdata(L, idx) != 0; }
        public static bool lua_isnil(IntPtr L, int idx) { return lua_type(L, idx) == LUA_TNIL; }
        public static bool lua_isboolean(IntPtr L, int idx) { return lua_type(L, idx) == LUA_TBOOLEAN; }
        public static bool lua_isfunction(IntPtr L, int idx) { return lua_type(L, idx) == LUA_TFUNCTION; }
        public static bool lua_istable(IntPtr L, int idx) { return lua_type(L, idx) == LUA_TTABLE; }
        /// <summary>
        /// lua_type gives -1 (none) or 0 (nil), both &lt;= LUA_TNIL, so an index past the top
        /// counts as nil.
        /// </summary>
        public static bool lua_isnoneornil(IntPtr L, int idx) { return lua_type(L, idx) <= LUA_TNIL; }
        public static bool lua_toboolean(IntPtr L, int idx) { return native_toboolean(L, idx) != 0; }
        /// <summary>
        /// Unchecked narrowing: on a 64-bit process a lua_Integer of 4294967301 (2^32 + 5) comes
        /// back as 5.
        /// </summary>
        public static int lua_tointeger(IntPtr L, int idx) { return (int)(long)native_tointeger(L, idx); }
        public static float lua_tofloat(IntPtr L, int idx) { return (float)lua_tonumber(L, idx); }
        /// <summary>
        /// The size_t length is narrowed to int the same way.
        /// </summary>
        public static int lua_objlen(IntPtr L, int idx) { return (int)(ulong)native_objlen(L, idx); }
        public static IntPtr lua_newuserdata(IntPtr L, int size) { return native_newuserdata(L, (UIntPtr)(uint)size); }
        public static void lua_pushinteger(IntPtr L, int n) { native_pushinteger(L, (IntPtr)n); }
        public static void lua_pushboolean(IntPtr L, bool b) { native_pushboolean(L, b ? 1 : 0); }
        /// <summary>
        /// settop(-n-1) drops n slots: n = 2 gives settop(-3), keeping everything below the top
        /// two; n = 0 changes nothing.
        /// </summary>
        public static void lua_pop(IntPtr L, int n) { lua_settop(L, -n - 1); }
        public static void lua_newtable(IntPtr L) { lua_createtable(L, 0, 0); }
        /// <summary>
        /// 5.1 keeps globals behind the LUA_GLOBALSINDEX pseudo-index, so globals are fields of
        /// that table.
        /// </summary>
        public static void lua_getglobal(IntPtr L, string name) { lua_getfield(L, LuaIndexes.LUA_GLOBALSINDEX, name); }
        public static void lua_setglobal(IntPtr L, string name) { lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, name); }
        public static string lua_typename(IntPtr L, int idx)
        {
            int t = lua_type(L, idx);
            // The array is indexed by the type tag, so lua_type 5 gives "table"; tags 2 and 7 both
            // read "userdata", as light and full userdata share that name.
            return t == LUA_TNONE ? "no value" : new[] { "nil", "boolean", "userdata", "number", "string", "table", "function", "userdata", "thread" }[t];
        }

        /// <summary>Stock 5.1 has no such call: the running thread is the state itself.</summary>
        public static IntPtr lua_runningthread(IntPtr L) { return L; }

        /// <summary>UTF-8 text of a string or number; null for anything else.</summary>
        public static string lua_tostring(IntPtr L, int idx)
        {
            UIntPtr len;
            // For a number, lua_tolstring converts the stack slot itself to a string; a null
            // pointer means the value was neither string nor number.
            IntPtr p = lua_tolstring(L, idx, out len);
            return p == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(p, (int)(ulong)len);
        }

        /// <summary>Pushes the UTF-8 bytes of s; null pushes nil.</summary>
        public static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null) { lua_pushnil(L); return; }
            // The length passed is the UTF-8 byte count, not the char count: "é" is one char but
            // two bytes.
            byte[] b = Encoding.UTF8.GetBytes(s);
            lua_pushlstring(L, b, (UIntPtr)(uint)b.Length);
        }

        /// <summary>
        /// Returns 0 with the compiled chunk pushed as a function, or nonzero with the error
        /// message pushed; name is the chunk name Lua puts in messages.
        /// </summary>
        public static int luaL_loadbuffer(IntPtr L, string chunk, string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(chunk);
            return luaL_loadbuffer(L, b, (UIntPtr)(uint)b.Length, name);
        }

        /// <summary>Argument idx as a string (a number converts); else a Lua error naming the argument.</summary>
        public static string luaL_checkstring(IntPtr L, int idx)
        {
            string s = lua_tostring(L, idx);
            if (s == null)
            {
                // Example: a table at idx 1 gives "bad argument #1 (string expected, got table)".
                // The throw only becomes a Lua error when the code runs under Invoke.
                lua_pushstring(L, string.Format("bad argument #{0} (string expected, got {1})", idx, lua_typename(L, idx)));
                throw new NavtiveLuaException();
            }
            return s;
        }

        // One wrapper per C# function, kept for the life of the process: native Lua holds its pointer.
        static readonly Dictionary<lua_CFunction, IntPtr> s_wrappers = new Dictionary<lua_CFunction, IntPtr>();
        /// <summary>
        /// GetFunctionPointerForDelegate does not keep a delegate alive, so each wrapper stays in
        /// this list while native Lua may still call its pointer. Entries are never removed.
        /// </summary>
        static readonly List<Delegate> s_keep = new List<Delegate>();

        static IntPtr WrapperOf(lua_CFunction func)
        {
            lock (s_wrappers)
            {
                IntPtr p;
                // Delegates compare equal by target and method, so two delegate instances for the
                // same static method share one wrapper.
                if (!s_wrappers.TryGetValue(func, out p))
                {
                    // The lambda's type carries the Cdecl UnmanagedFunctionPointer attribute, so
                    // its pointer uses the calling convention Lua expects.
                    lua_CFunction wrapper = L => Invoke(func, L);
                    s_keep.Add(wrapper);
                    p = Marshal.GetFunctionPointerForDelegate(wrapper);
                    s_wrappers[func] = p;
                }
                return p;
            }
        }

        /// <summary>
        /// Runs the C# function. A NavtiveLuaException leaves its error value on the stack, any
        /// other exception is pushed as its text; the native lua_error is raised only after the
        /// catch block has ended, so the longjmp leaves from a plain managed frame.
        /// </summary>
        static int Invoke(lua_CFunction func, IntPtr L)
        {
            bool raise = false;
            int n = 0;
            try
            {
                // n is how many values on top of the stack Lua takes as the function's results.
                n = func(L);
            }
            catch (NavtiveLuaException)
            {
                raise = true;
            }
            catch (Exception e)
            {
                // Only the message crosses into Lua; the managed stack trace is lost.
                lua_pushstring(L, e.Message);
                raise = true;
            }
            if (raise)
            {
                // The value now on top becomes the error value that the nearest enclosing
                // lua_pcall returns.
                return native_error(L);
            }
            return n;
        }

        public static void lua_pushcfunction(IntPtr L, lua_CFunction func)
        {
            // Zero upvalues; pushing the same delegate again reuses the cached pointer.
            lua_pushcclosure(L, WrapperOf(func), 0);
        }

        public static void lua_atpanic(IntPtr L, lua_CFunction panicf)
        {
            // Unlike lua_pushcfunction, panicf is called directly, without Invoke; each call adds
            // another entry to s_keep, and the previous panic function is discarded.
            lock (s_wrappers) s_keep.Add(panicf);
            native_atpanic(L, Marshal.GetFunctionPointerForDelegate(panicf));
        }

        /// <summary>Raises the error value on top of the stack: the wrapper around the running C# function raises it in Lua.</summary>
        public static int lua_error(IntPtr L)
        {
            // The throw means this never returns; the int return type lets callers write return
            // lua_error(L). The caller must push the error value first.
            throw new NavtiveLuaException();
        }

        /// <summary>Turns e into a Lua error: a NavtiveLuaException already has its value on the stack.</summary>
        public static int wlua_error(IntPtr L, Exception e)
        {
            if (e is NavtiveLuaException)
            {
                // Its value is already on the stack, so nothing more is pushed.
                throw e;
            }
            // The message is pushed once here, and Invoke catches the new exception in its first
            // branch, so nothing is pushed twice.
            lua_pushstring(L, e.Message);
            throw new NavtiveLuaException(e.Message);
        }

        /// <summary>The metatable the bindings are filling; names their functions for the reader.</summary>
        public static string CurrentMtName { get; private set; }

        public static void setCurrentMtName(string name)
        {
            // The property is static, so every Lua state shares one current name.
            CurrentMtName = name;
        }

        /// <summary>t[name] = the C function on top, t at idx; pops the function.</summary>
        public static void wlua_setcfuncfield(IntPtr L, int idx, string name)
        {
            // lua_setfield pops the function, and idx is read before that pop: a table directly
            // under the function is idx -2.
            lua_setfield(L, idx, name);
        }

        /// <summary>
        /// Defines the globals createcstable uses. For a bound class, mt is its class table, cst the
        /// metatable of its objects and csmt the metatable of cst (the global that scripts see):
        /// obj.x calls mt.get_x(obj), obj.x = v calls mt.set_x(obj, v), other names come from mt.
        /// FormatFunctionInfo names a function for LuaState.GetFunctionInfo.
        /// </summary>
        public static void wlua_init(IntPtr L)
        {
            // The || skips lua_pcall when loading fails; either failure leaves one message on top,
            // which is logged and popped, so the stack ends where it began.
            if (luaL_loadbuffer(L, wlua_source, "wlua_init") != 0 || lua_pcall(L, 0, 0, 0) != 0)
            {
                UnityEngine.Debug.LogError(lua_tostring(L, -1));
                lua_pop(L, 1);
            }
        }

        /// <summary>
        /// cs_index sends a string key to mt's get_ prefixed getter first (obj.pos calls
        /// mt.get_pos(obj)) and falls back to mt[key]. cs_newindex raises at level 2, so the
        /// message points at the assigning script line. csmt_newindex stores with rawset, bypassing
        /// metamethods. FormatFunctionInfo takes the first global holding f in pairs order, else
        /// '?', giving e.g. "function foo (main.lua:12)".
        /// </summary>
        const string wlua_source = @"
function cs_index(mt, cst)
    return function(obj, key)
        if type(key) == 'string' then
            local get = mt['get_' .. key]
            if get then return get(obj) end
        end
        return mt[key]
    end
end
function cs_newindex(mt, cst)
    return function(obj, key, value)
        local set = type(key) == 'string' and mt['set_' .. key]
        if not set then error(string.format('%s has no settable member %s', tostring(cst.name), tostring(key)), 2) end
        set(obj, value)
    end
end
function csmt_index(mt, cst)
    return function(t, key) return mt[key] end
end
function csmt_newindex(mt, cst)
    return function(t, key, value) rawset(t, key, value) end
end
function FormatFunctionInfo(f)
    local info = debug.getinfo(f, 'S')
    local name = '?'
    for k, v in pairs(_G) do
        if v == f then name = tostring(k) break end
    end
    return string.format('function %s (%s:%d)', name, info.short_src, info.linedefined)
end
";
    }
}
