/*
 * Owns one native Lua state, set up in the constructor. Setup opens the standard libraries,
 * replaces print, warn, pcall, loadfile and dofile with C# callbacks, and stores an error handler
 * in the registry. It also defines the Lua helper createcstable, fills a global Debug table and
 * puts a C# loader first in package.loaders. Scripts run through DoString, Call and the PCall
 * family, which insert that registry handler below the called function and log failures through
 * Unity. Close and Dispose release the native state, after which L returns IntPtr.Zero.
 */
using System;
using UnityEngine;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        /// <summary>
        /// Each callback handed to native code is kept in a field so the delegate stays referenced
        /// as long as this LuaState. The native side holds only a function pointer.
        /// </summary>
        internal lua_CFunction panicCallback;

        internal lua_CFunction printFunction;
        internal lua_CFunction pcallFunction;
        internal lua_CFunction warnFunction;
        internal lua_CFunction loadfileFunction;

        internal lua_CFunction loaderFunction;
        internal lua_CFunction dofileFunction;

        IntPtr globalL;
        /// <summary>
        /// Registry reference to the error handler pushed in the constructor; Call and PCall fetch
        /// it with lua_rawgeti.
        /// </summary>
        internal int errorFuncRef = 0;

        internal LuaL_Reg[] GData_funcs;
        internal LuaL_Reg[] Debug_funcs;
        internal LuaL_Reg[] Animation_funcs;
        internal LuaL_Reg[] GameObject_funcs;
        internal LuaL_Reg[] Vector3_funcs;

        public LuaState()
        {
            globalL = LuaDLL.luaL_newstate();
            IntPtr L = this.L;
            LuaDLL.luaL_openlibs(L);
            LuaDLL.wlua_init(L);
            LuaDLL.lua_pushstring(L, "LUAINTERFACE LOADED");
            LuaDLL.lua_pushboolean(L, true);
            LuaDLL.lua_settable(L, LuaIndexes.LUA_REGISTRYINDEX);

            panicCallback = LuaStatic.panic;
            LuaDLL.lua_atpanic(L, panicCallback);

            warnFunction = LuaStatic.warn;
            LuaDLL.lua_pushcfunction(L, warnFunction);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "warn");

            printFunction = LuaStatic.print;

            LuaDLL.lua_pushcfunction(L, printFunction);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "print");

            pcallFunction = LuaStatic.pcall;
            LuaDLL.lua_pushcfunction(L, pcallFunction);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "pcall");

            loadfileFunction = LuaStatic.loadfile;
            LuaDLL.lua_pushcfunction(L, loadfileFunction);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "loadfile");

            dofileFunction = LuaStatic.dofile;
            LuaDLL.lua_pushcfunction(L, dofileFunction);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "dofile");

            LuaDLL.lua_pushcfunction(L, LuaStatic.errorFunc_traceback);
            errorFuncRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

            // createtable mtindex
            if (LuaStatic.loadbuffer(L, mtindex2, "mtindex2") == 0)
            {
                // Running this chunk defines the global createcstable used by the generated
                // SetMtLink code. If loading or running fails, the constructor logs and returns
                // before the Debug table and the C# loader are installed.
                if (LuaDLL.lua_pcall(L, 0, LuaDLL.LUA_MULTRET, 0) != 0)
                {
                    Debug.Log("Init mtindex error");
                    return;
                }
            }
            else
            {
                Debug.Log("Init mtindex error");
                return;
            }

            Debug_funcs = new LuaL_Reg[]
            {
                new LuaL_Reg("GetObjectCount", LuaStatic.Debug_GetObjectCount),
                new LuaL_Reg("LogError", LuaStatic.Debug_LogError),
                new LuaL_Reg("LogWarning", LuaStatic.Debug_LogWarning),
                new LuaL_Reg("LogInfo", LuaStatic.Debug_LogInfo),
            };

            LuaL_Reg.LuaL_SetFuncs(L, "Debug", Debug_funcs);

            loaderFunction = LuaStatic.loader;
            LuaDLL.lua_pushcfunction(L, loaderFunction);

            //loader lib from c#
            int loaderFunctionIndex = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getfield(L, LuaIndexes.LUA_GLOBALSINDEX, "package");
            LuaDLL.lua_getfield(L, -1, "loaders");
            int loadersTable = LuaDLL.lua_gettop(L);

            int length = LuaDLL.lua_objlen(L, loadersTable);

            // Shifts every loaders entry up one slot, starting from the end, to free slot 1. With
            // 4 entries this copies 5←4, 4←3, 3←2 and 2←1. The C# loader then goes into slot 1, so
            // require tries it first.
            for (int i = length + 1; i > 1; i--)
            {
                LuaDLL.lua_rawgeti(L, loadersTable, i - 1);
                LuaDLL.lua_rawseti(L, loadersTable, i);
            }

            LuaDLL.lua_pushvalue(L, loaderFunctionIndex);
            LuaDLL.lua_rawseti(L, loadersTable, 1);

            // Discards the loader function, package and package.loaders left on the stack.
            LuaDLL.lua_settop(L, 0);
        }

        /// <summary>
        /// Returns IntPtr.Zero once Close has run; otherwise it returns what lua_runningthread
        /// gives for the global state. Every method reaches the stack through this property.
        /// </summary>
        public IntPtr L
        {
            get 
            {
                return globalL == IntPtr.Zero ? IntPtr.Zero : LuaDLL.lua_runningthread(globalL);
            }
        }

        public void RegisterCSFuncs()
        {
            LuaGenerated.Lua_Register.Initialize(L);
        }

        public void ClearCSFuncs()
        {
            LuaStringToTypeMapper.Instance.Clear();
            LuaStatic.Clear();
        }

        string mtindex2 = @"
function createcstable(mt,cst,csmt)
	cst.__index  =   cs_index(mt, cst)
	cst.__newindex = cs_newindex(mt, cst)
	csmt.__index = csmt_index(mt, cst)
	csmt.__newindex = csmt_newindex(mt, cst);
end
";
        /// <summary>
        /// Preload runs this through DoString, so each require passes through the C# loader first.
        /// </summary>
        string preload =
@"
require 'Types.Vector2'
require 'Types.Vector3'
require 'Types.Rect'
";
        public bool Preload()
        {
            return DoString(preload);
        }

        public void Close()
        {
            // Close can be called again safely, because after the first call globalL is Zero and
            // nothing happens.
            if (globalL != IntPtr.Zero)
            {
                LuaDLL.lua_close(globalL);
                globalL = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public virtual void Dispose(bool dispose)
        {
            Close();
        }

        public bool DoString(string chunk, bool popResult = true)
        {
            return DoString(chunk, "chunk", popResult);
        }

        /// <summary>
        /// The stack returns to its earlier height on every path. Success discards all results, and
        /// a load failure discards the load error without logging it. A run failure pops the one
        /// error message that PCall leaves after logging it.
        /// </summary>
        public bool DoString(string chunk, string chunkName, bool popResult)
        {
            int oldTop = LuaDLL.lua_gettop(L);

            if (LuaStatic.loadbuffer(L, chunk, chunkName) == 0)
            {
                if (!PCall(0, LuaDLL.LUA_MULTRET))
                {
                    LuaDLL.lua_pop(L, 1);
                    return false;
                }

                LuaDLL.lua_settop(L, oldTop);
                return true;
            }
            else
            {
                LuaDLL.lua_settop(L, oldTop);
                return false;
            }
        }

        /// <summary>
        /// Expects the function and its nArgs arguments on top. Example: with top 5 and nArgs 2 the
        /// function is at 3 and basePos is 2. The handler is inserted at 3, pushing the function to
        /// 4, and pcall uses index 3 as its message handler. The handler is removed on both paths,
        /// and an error is logged and popped, so the stack ends at basePos.
        /// </summary>
        public void Call(int nArgs)
        {
            int basePos = LuaDLL.lua_gettop(L) - nArgs - 1;
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, errorFuncRef);
            LuaDLL.lua_insert(L, basePos + 1);

            if (LuaDLL.lua_pcall(L, nArgs, 0, basePos + 1) == 0)
            {
                LuaDLL.lua_remove(L, basePos + 1);
            }
            else
            {
                LuaDLL.lua_remove(L, basePos + 1);
                UnityEngine.Debug.LogError(LuaDLL.lua_tostring(L, -1));
                LuaDLL.lua_pop(L, 1);
            }
        }
        
        /// <summary>
        /// Uses the same layout as Call but keeps nResults results on success. On failure the error
        /// is logged and also left on top for the caller.
        /// </summary>
        public bool PCall(int nArgs, int nResults)
        {
            int basePos = LuaDLL.lua_gettop(L) - nArgs - 1;
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, errorFuncRef);
            LuaDLL.lua_insert(L, basePos + 1);

            if (LuaDLL.lua_pcall(L, nArgs, nResults, basePos + 1) == 0)
            {
                LuaDLL.lua_remove(L, basePos + 1);
                return true;
            }

            LuaDLL.lua_remove(L, basePos + 1);
            UnityEngine.Debug.LogError(LuaDLL.lua_tostring(L, -1));
            return false;
        }

        /// <summary>
        /// 如果栈顶不是一个function，直接返回，否则：
        /// 格式化输出栈顶function的参数列表，包括function名称，参数名称，参数值，变参个数
        /// 输出之前会将栈顶元素弹出
        /// </summary>
        /// <returns></returns>
        public string GetFunctionInfo()
        {
            if (!LuaDLL.lua_isfunction(L, -1))
            {
                LuaDLL.lua_pop(L, 1);
                return "not function";
            }

            LuaDLL.lua_getglobal(L, "FormatFunctionInfo");

            if (LuaDLL.lua_isfunction(L, -1))
            {
                // The stack now holds the function, FormatFunctionInfo and a copy of the function.
                // PCall consumes the last two and leaves one value, either the formatted text or
                // the error message. Popping 2 then removes that value and the original function.
                LuaDLL.lua_pushvalue(L, -2);
                if (PCall(1, 1))
                {
                    string str = LuaDLL.lua_tostring(L, -1);
                    LuaDLL.lua_pop(L, 2);
                    return str;
                }
                else 
                {
                    string str = LuaDLL.lua_tostring(L, -1);
                    LuaDLL.lua_pop(L, 2);
                    return str;
                }
            }
            else
            {
                LuaDLL.lua_pop(L, 2);
                return "failed to call FormatFunctionInfo";
            }
        }

        /// <summary>
        /// check registry content, then output function info
        /// </summary>
        /// <param name="index"></param>
        /// <returns>function info</returns>
        public string GetRegistryFunctionInfo(int index)
        {
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, index);
            return GetFunctionInfo();
        }

        /// <summary>
        /// Call a function on the top of lua stack
        /// On error, adds a formatted representation of function info to the stack results
        /// </summary>
        /// <param name="nArgs"></param>
        /// <param name="nResults"></param>
        /// <returns></returns>
        public bool PCallWithFunctionInfo(int nArgs, int nResults)
        {
            // A copy of the function is kept below it, since the call removes the function.
            int funcIndex = LuaDLL.lua_gettop(L) - nArgs;
            // After the insert, the copy sits at funcIndex and the original at funcIndex + 1.
            // PCall then computes funcIndex as its basePos, and on success removing funcIndex
            // drops only the copy.
            LuaDLL.lua_pushvalue(L, funcIndex);
            LuaDLL.lua_insert(L, funcIndex);
            bool success = PCall(nArgs, nResults);
            if (success)
            {
                LuaDLL.lua_remove(L, funcIndex);
                return true;
            }

            string errorMessage = LuaDLL.lua_tostring(L, -1);
            // Popping the message exposes the copy on top, which GetFunctionInfo consumes. The
            // combined message then takes the place of the function and its arguments.
            LuaDLL.lua_pop(L, 1);

            string functionInfo = GetFunctionInfo();
            errorMessage = string.Format("{0}\ncallback: {1}", errorMessage, functionInfo);
            LuaDLL.lua_pushstring(L, errorMessage);
            return false;
        }

        public bool PCallWithFunctionInfoAndProfile(int nArgs, int nResults)
        {
            // The function info is built before every call, even a successful one, from a copy
            // that GetFunctionInfo pops again.
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_pushvalue(L, top - nArgs);
            string functionInfo = GetFunctionInfo();

            bool success = PCall(nArgs, nResults);
            if (success)
            {
                return true;
            }

            string errorMessage = LuaDLL.lua_tostring(L, -1);
            errorMessage = string.Format("{0}\ncallback: {1}", errorMessage, functionInfo);
            LuaDLL.lua_pushstring(L, errorMessage);
            return false;
        }

    }
}
