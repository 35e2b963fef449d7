/*
 * Exposes three setters of com.adjust.sdk.AdjustEvent to Lua as C functions and links that type
 * into the Lua binding tables. Initialize runs one phase per call: LUA_REGISTER builds the method
 * table, LUA_SET_MTLINK attaches metatables and publishes the type, and LUA_ADD_TYPE_NAME records
 * it in LuaStringToTypeMapper. SetMtLink calls the Lua global createcstable, which LuaState's
 * constructor defines, so that state must be set up first.
 */
using System;
using LuaInterface;

namespace LuaGenerated.Luacom.Luaadjust.Luasdk
{
    public class LuaAdjustEvent
    {
        /// <summary>
        /// Lua calls this as obj:setRevenue(amount, currency), so slot 1 is the receiver, slot 2
        /// the amount and slot 3 the currency. It returns 0 because it pushes no results, and any
        /// .NET exception is handed to wlua_error.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int setRevenue(IntPtr L)
        {
            try
            {
                System.Object obj = LuaInterface.Funcs.GetObj(L, 1);
                com.adjust.sdk.AdjustEvent adjustEvent = obj as com.adjust.sdk.AdjustEvent;

                // A receiver that is missing or not an AdjustEvent is reported through
                // LuaStatic.traceback and lua_error before any argument is read.
                if(adjustEvent == null)
                {
                    LuaStatic.traceback(L, "nullobj call");
                    LuaDLL.lua_error(L);
                    return 1;
                }

                double amount = 0;
                amount = (double)LuaDLL.lua_tonumber(L, 2);

                string currency = null;
                currency = LuaDLL.lua_tostring(L, 3);
				adjustEvent.setRevenue (amount, currency);
				
				return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.wlua_error(L, e);
            }
        }

        /// <summary>
        /// Uses the same receiver check and error handling as setRevenue, and passes the string in
        /// slot 2 on as the transaction id.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int setTransactionId(IntPtr L)
        {
            try
            {
                System.Object obj = LuaInterface.Funcs.GetObj(L, 1);
                com.adjust.sdk.AdjustEvent adjustEvent = obj as com.adjust.sdk.AdjustEvent;

                if(adjustEvent == null)
                {
                    LuaStatic.traceback(L, "nullobj call");
                    LuaDLL.lua_error(L);
                    return 1;
                }

                string orderId = null;
                orderId = LuaDLL.lua_tostring(L, 2);
				adjustEvent.setTransactionId (orderId);
				
				return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.wlua_error(L, e);
            }
        }

        /// <summary>
        /// Reads the receipt from slot 2 and the transaction id from slot 3, matching the parameter
        /// order of AdjustEvent.setReceipt.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int setReceipt(IntPtr L)
        {
            try
            {
                System.Object obj = LuaInterface.Funcs.GetObj(L, 1);
                com.adjust.sdk.AdjustEvent adjustEvent = obj as com.adjust.sdk.AdjustEvent;

                if(adjustEvent == null)
                {
                    LuaStatic.traceback(L, "nullobj call");
                    LuaDLL.lua_error(L);
                    return 1;
                }

                string receipt = null;
                receipt = LuaDLL.lua_tostring(L, 2);

                string transactionId = null;
                transactionId = LuaDLL.lua_tostring(L, 3);
				adjustEvent.setReceipt (receipt, transactionId);
				
				return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.wlua_error(L, e);
            }
        }

        public static void Initialize(IntPtr L, LuaInitializeType initializeType)
        {
            switch (initializeType)
            {
                case LuaInitializeType.LUA_REGISTER:

                    Register(L);

                    break;

                case LuaInitializeType.LUA_SET_MTLINK:

                    SetMtLink(L);

                    break;

                case LuaInitializeType.LUA_ADD_TYPE_NAME:

                    LuaStringToTypeMapper.Instance.AddClassType(typeof(com.adjust.sdk.AdjustEvent));

                    break;
            }
        }

        /// <summary>
        /// Fills a fresh table with the three C functions under their Lua names and hands it to
        /// RegisterClassTable as AdjustEvent's class table. It then pops the table it pushed.
        /// </summary>
        public static void Register(IntPtr L)
        {
			LuaDLL.setCurrentMtName("AdjustEvent_");

            LuaDLL.lua_newtable(L);

			LuaDLL.lua_pushcfunction(L, setRevenue); LuaDLL.wlua_setcfuncfield(L, -2, "setRevenue");
			
			LuaDLL.lua_pushcfunction(L, setTransactionId); LuaDLL.wlua_setcfuncfield(L, -2, "setTransactionId");

			LuaDLL.lua_pushcfunction(L, setReceipt); LuaDLL.wlua_setcfuncfield(L, -2, "setReceipt");

			
			LuaStatic.RegisterClassTable(L, typeof(com.adjust.sdk.AdjustEvent));
			
            LuaDLL.lua_pop(L, 1);
        }

        public static void SetMtLink(IntPtr L)
        {
			LuaDLL.setCurrentMtName("AdjustEvent_");

			LuaStatic.GetClassTable(L, typeof(com.adjust.sdk.AdjustEvent));
			
            if (LuaStatic.GetClassMetatable(L, typeof(com.adjust.sdk.AdjustEvent)))
            {
                LuaDLL.lua_setmetatable(L, -2);
            }
            // This second table carries the type name and the __gc handler. The package.loaded
            // entry and the AdjustEvent global end up referring to it.
            LuaDLL.lua_newtable(L);
            LuaDLL.lua_pushstring(L, "AdjustEvent");
            LuaDLL.lua_setfield(L, -2, "name");
            LuaDLL.lua_pushcfunction(L, LuaStatic.GameObjectGC);
            LuaDLL.wlua_setcfuncfield(L, -2, "__gc");
            LuaDLL.lua_newtable(L);

            // The three pushvalue(-4) calls copy the class table, the name table and the empty
            // table in that order. createcstable therefore receives them as mt, cst and csmt, and
            // fills cst and csmt with __index and __newindex handlers.
            LuaDLL.lua_getglobal(L, "createcstable");
            LuaDLL.lua_pushvalue(L, -4);
            LuaDLL.lua_pushvalue(L, -4);
            LuaDLL.lua_pushvalue(L, -4);
            LuaDLL.lua_pcall(L, 3, 0, 0);

            LuaDLL.lua_setmetatable(L, -2);
            LuaDLL.lua_getglobal(L, "package");
            LuaDLL.lua_getfield(L, -1, "loaded");
            LuaDLL.lua_pushvalue(L, -3);
            // After this, require of the full type name returns the name table.
            LuaDLL.lua_setfield(L, -2, "com.adjust.sdk.AdjustEvent");

            if (LuaStringToTypeMapper.Instance.IsValidTypeShortName("AdjustEvent"))
            {
                LuaDLL.lua_pushvalue(L, -3);
                LuaDLL.lua_setglobal(L, "AdjustEvent");
            }

            LuaDLL.lua_pushvalue(L, -3);
            LuaStatic.RegisterUserdataMetatable(L, typeof(com.adjust.sdk.AdjustEvent));
            // The five values popped here are the class table, the name table, package,
            // package.loaded and the copy pushed for RegisterUserdataMetatable.
            LuaDLL.lua_pop(L, 5);
        }
		
		/// <summary>
		/// Refers to the same dictionary instance as LuaStatic.objs rather than a copy.
		/// </summary>
		public readonly static System.Collections.Generic.Dictionary<long, System.Object> objs = LuaInterface.LuaStatic.objs;
		
    }
}
