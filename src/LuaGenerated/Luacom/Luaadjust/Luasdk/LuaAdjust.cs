/*
 * Exposes the static and instance members of com.adjust.sdk.Adjust to Lua scripts as native-style
 * callbacks. Each callback reads its arguments off the Lua stack, calls into the SDK type and
 * pushes any result back. Instance accessors come in get_/set_ pairs: stack index 1 holds the
 * target object, and setters take the new value at index 2, while static wrappers read their own
 * arguments from index 1 onward. Initialize dispatches among three setup passes: Register collects
 * every callback into a table and registers it as the class table, SetMtLink builds the metatable
 * chain and publishes the table through package.loaded and optionally a global, and the type-name
 * pass records the type with LuaStringToTypeMapper. Every callback catches managed exceptions and
 * turns them into a Lua error through wlua_error.
 */
using System;
using LuaInterface;

namespace LuaGenerated.Luacom.Luaadjust.Luasdk
{
	/// <summary>
	/// Each public int method has the lua_CFunction shape: it takes the Lua state pointer and
	/// returns how many values it left on top of the stack as its results.
	/// </summary>
	public class LuaAdjust
	{
		/// <summary>
		/// Marks the method as a native callback of the lua_CFunction delegate type, which is the
		/// form lua_pushcfunction receives in Register.
		/// </summary>
		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_startManually(System.IntPtr L)
		{
			try
			{
				// GetObj resolves the value at index 1 to its managed object; the as-cast yields
				// null both when nothing is found and when the object is not an Adjust, so the
				// check below covers both cases.
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    // Reports the failed call with a traceback message, then raises the Lua error.
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Pushes the flag as a Lua boolean; returning 1 tells Lua that this one value on
				// top is the result.
				LuaInterface.LuaDLL.lua_pushboolean(L, self.startManually);
				return 1;
			}
			catch(Exception e) 
			{
				// wlua_error converts the managed exception into a Lua error, and its return value
				// goes straight back to Lua.
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_startManually(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// lua_toboolean follows Lua truthiness: nil, false or a missing argument give
				// false, and any other value, including the number 0, gives true.
				self.startManually = LuaInterface.LuaDLL.lua_toboolean(L, 2);
				// Returns 0 because a setter leaves no results for Lua.
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_eventBuffering(System.IntPtr L)
		{
			try
			{
				// Same self lookup and null guard as get_startManually.
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				LuaInterface.LuaDLL.lua_pushboolean(L, self.eventBuffering);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_eventBuffering(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Same truthiness rule as set_startManually: only nil, false or no argument store
				// false.
				self.eventBuffering = LuaInterface.LuaDLL.lua_toboolean(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_sendInBackground(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// One boolean result, read from the instance field.
				LuaInterface.LuaDLL.lua_pushboolean(L, self.sendInBackground);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_sendInBackground(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Same truthiness rule as the other boolean setters.
				self.sendInBackground = LuaInterface.LuaDLL.lua_toboolean(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_launchDeferredDeeplink(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// One boolean result, read from the instance field.
				LuaInterface.LuaDLL.lua_pushboolean(L, self.launchDeferredDeeplink);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_launchDeferredDeeplink(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Same truthiness rule as the other boolean setters.
				self.launchDeferredDeeplink = LuaInterface.LuaDLL.lua_toboolean(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_appToken(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Pushed as a Lua string, giving one result.
				LuaInterface.LuaDLL.lua_pushstring(L, self.appToken);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_appToken(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Unlike the boolean setters, no truthiness conversion applies here; the value at
				// index 2 is read as a string.
				self.appToken = LuaInterface.LuaDLL.lua_tostring(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_logLevel(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// The enum crosses into Lua as its underlying integer, so scripts compare log
				// levels as numbers, not names.
				LuaInterface.LuaDLL.lua_pushinteger(L, (int)self.logLevel);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_logLevel(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// The integer is cast straight to AdjustLogLevel; passing 3, for instance, selects
				// whichever member has underlying value 3.
				self.logLevel = (com.adjust.sdk.AdjustLogLevel)LuaInterface.LuaDLL.lua_tointeger(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int get_environment(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// Like logLevel, the environment enum reaches Lua as its underlying integer.
				LuaInterface.LuaDLL.lua_pushinteger(L, (int)self.environment);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int set_environment(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.Adjust self = LuaInterface.Funcs.GetObj(L, 1) as com.adjust.sdk.Adjust;

				if (self == null)
				{
                    LuaInterface.LuaStatic.traceback(L, "nullobj call");
                    LuaInterface.LuaDLL.lua_error(L);        
					return 1;
				}

				// The integer at index 2 is cast straight to AdjustEnvironment, matching the
				// integer form the getter pushes.
				self.environment = (com.adjust.sdk.AdjustEnvironment)LuaInterface.LuaDLL.lua_tointeger(L, 2);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int start(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.AdjustConfig arg0 = null;

				// nil or an absent first argument becomes a null config handed on to Adjust.start.
				if(LuaInterface.LuaDLL.lua_isnoneornil(L,1))
				{
					arg0 = null;
				}
				else
				{
					// The explicit cast throws InvalidCastException for an object of another type,
					// which the catch turns into a Lua error.
					arg0=(com.adjust.sdk.AdjustConfig)LuaInterface.Funcs.GetObj(L, 1);
				}

				com.adjust.sdk.Adjust.start(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int trackEvent(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.AdjustEvent arg0 = null;

				// As in start, nil or no argument passes null through to the SDK.
				if(LuaInterface.LuaDLL.lua_isnoneornil(L,1))
				{
					arg0 = null;
				}
				else
				{
					// A non-event object makes this cast throw, reported through wlua_error.
					arg0=(com.adjust.sdk.AdjustEvent)LuaInterface.Funcs.GetObj(L, 1);
				}

				com.adjust.sdk.Adjust.trackEvent(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int setEnabled(System.IntPtr L)
		{
			try
			{
				bool arg0;
				// Static wrappers have no self, so the argument sits at index 1; nil or no
				// argument gives false.
				arg0=LuaInterface.LuaDLL.lua_toboolean(L, 1);
				
				com.adjust.sdk.Adjust.setEnabled(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int isEnabled(System.IntPtr L)
		{
			try
			{
				// One boolean result, taken from the SDK.
				bool o = com.adjust.sdk.Adjust.isEnabled();
				LuaInterface.LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int setOfflineMode(System.IntPtr L)
		{
			try
			{
				bool arg0;
				// Lua truthiness applies: nil or no argument switches the mode off.
				arg0=LuaInterface.LuaDLL.lua_toboolean(L, 1);
				
				com.adjust.sdk.Adjust.setOfflineMode(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int setDeviceToken(System.IntPtr L)
		{
			try
			{
				string arg0;
				// The device token is read from index 1 as a string and forwarded unchanged.
				arg0=LuaInterface.LuaDLL.lua_tostring(L, 1);
				
				com.adjust.sdk.Adjust.setDeviceToken(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int appWillOpenUrl(System.IntPtr L)
		{
			try
			{
				string arg0;
				// The URL is read from index 1 as a string and forwarded unchanged.
				arg0=LuaInterface.LuaDLL.lua_tostring(L, 1);
				
				com.adjust.sdk.Adjust.appWillOpenUrl(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int sendFirstPackages(System.IntPtr L)
		{
			try
			{
				// Reads no Lua arguments and leaves no results, so any values passed from Lua are
				// ignored.
				com.adjust.sdk.Adjust.sendFirstPackages();
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int resetSessionPartnerParameters(System.IntPtr L)
		{
			try
			{
				// Takes no arguments and returns no results.
				com.adjust.sdk.Adjust.resetSessionPartnerParameters();
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int resetSessionCallbackParameters(System.IntPtr L)
		{
			try
			{
				// Takes no arguments and returns no results.
				com.adjust.sdk.Adjust.resetSessionCallbackParameters();
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getAdid(System.IntPtr L)
		{
			try
			{
				// Pushes the ad id as a string, giving Lua exactly one result.
				string o = com.adjust.sdk.Adjust.getAdid();
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getAttribution(System.IntPtr L)
		{
			try
			{
				com.adjust.sdk.AdjustAttribution o = com.adjust.sdk.Adjust.getAttribution();

				// Both branches hand the value to AddGameObject2Lua, null included, and the method
				// reports one result in either case.
				if (o == null)
				{
					LuaInterface.LuaStatic.AddGameObject2Lua(L, null);
				}
				else
				{
					LuaInterface.LuaStatic.AddGameObject2Lua(L, o);
				}

				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getWinAdid(System.IntPtr L)
		{
			try
			{
				// One string result from the SDK.
				string o = com.adjust.sdk.Adjust.getWinAdid();
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getIdfa(System.IntPtr L)
		{
			try
			{
				// One string result from the SDK.
				string o = com.adjust.sdk.Adjust.getIdfa();
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int setReferrer(System.IntPtr L)
		{
			try
			{
				string arg0;
				arg0=LuaInterface.LuaDLL.lua_tostring(L, 1);
				
				// The referrer is read from index 1 as a string and forwarded unchanged.
				com.adjust.sdk.Adjust.setReferrer(arg0);
				return 0;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}

		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getAmazonAdId(System.IntPtr L)
		{
			try
			{
				// One string result from the SDK.
				string o = com.adjust.sdk.Adjust.getAmazonAdId();
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			catch(Exception e) 
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}
		
		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int extra_getGoogleAdId(System.IntPtr L)
		{
			try
			{
				// Register binds the Lua name getGoogleAdId to this wrapper; it forwards the same
				// state to getGoogleAdId, whose own catch already handles its exceptions, so this
				// outer catch sees only what escapes that one.
				return getGoogleAdId(L);
			}
			catch (Exception ex)
			{
				return LuaInterface.LuaDLL.wlua_error(L, ex);
			}
		}

		/// <summary>
		/// Runs one setup pass per call, chosen by initializeType; SetMtLink works on the class
		/// table for the Adjust type that Register hands to RegisterClassTable.
		/// </summary>
		public static void Initialize(IntPtr L, LuaInitializeType initializeType)
		{
			// Any other LuaInitializeType value matches no case and does nothing.
			switch (initializeType)
			{
				case LuaInitializeType.LUA_REGISTER: Register(L);
					break;
				case LuaInitializeType.LUA_SET_MTLINK: SetMtLink(L);
					break;
				case LuaInitializeType.LUA_ADD_TYPE_NAME: LuaStringToTypeMapper.Instance.AddClassType(typeof(com.adjust.sdk.Adjust));
					break;
			}
		}

		public static void Register(System.IntPtr L)
		{
            // Records Adjust_ as the current metatable name in LuaDLL before any table work;
            // SetMtLink sets the same value.
            LuaInterface.LuaDLL.setCurrentMtName("Adjust_");

			// The new table on top collects every callback; each pushcfunction and
			// wlua_setcfuncfield pair pushes a function and stores it under the given name in the
			// table at -2, just beneath it.
			LuaInterface.LuaDLL.lua_newtable(L);
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_startManually); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_startManually");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_startManually); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_startManually");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_eventBuffering); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_eventBuffering");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_eventBuffering); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_eventBuffering");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_sendInBackground); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_sendInBackground");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_sendInBackground); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_sendInBackground");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_launchDeferredDeeplink); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_launchDeferredDeeplink");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_launchDeferredDeeplink); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_launchDeferredDeeplink");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_appToken); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_appToken");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_appToken); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_appToken");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_logLevel); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_logLevel");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_logLevel); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_logLevel");
			LuaInterface.LuaDLL.lua_pushcfunction(L, get_environment); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "get_environment");
			LuaInterface.LuaDLL.lua_pushcfunction(L, set_environment); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "set_environment");
			LuaInterface.LuaDLL.lua_pushcfunction(L, start); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "start");
			LuaInterface.LuaDLL.lua_pushcfunction(L, trackEvent); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "trackEvent");
			LuaInterface.LuaDLL.lua_pushcfunction(L, setEnabled); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "setEnabled");
			LuaInterface.LuaDLL.lua_pushcfunction(L, isEnabled); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "isEnabled");
			LuaInterface.LuaDLL.lua_pushcfunction(L, setOfflineMode); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "setOfflineMode");
			LuaInterface.LuaDLL.lua_pushcfunction(L, setDeviceToken); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "setDeviceToken");
			LuaInterface.LuaDLL.lua_pushcfunction(L, appWillOpenUrl); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "appWillOpenUrl");
			LuaInterface.LuaDLL.lua_pushcfunction(L, sendFirstPackages); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "sendFirstPackages");
			LuaInterface.LuaDLL.lua_pushcfunction(L, resetSessionPartnerParameters); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "resetSessionPartnerParameters");
			LuaInterface.LuaDLL.lua_pushcfunction(L, resetSessionCallbackParameters); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "resetSessionCallbackParameters");
			LuaInterface.LuaDLL.lua_pushcfunction(L, getAdid); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getAdid");
			LuaInterface.LuaDLL.lua_pushcfunction(L, getAttribution); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getAttribution");
			LuaInterface.LuaDLL.lua_pushcfunction(L, getWinAdid); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getWinAdid");
			LuaInterface.LuaDLL.lua_pushcfunction(L, getIdfa); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getIdfa");
			LuaInterface.LuaDLL.lua_pushcfunction(L, setReferrer); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "setReferrer");
			LuaInterface.LuaDLL.lua_pushcfunction(L, getAmazonAdId); 
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getAmazonAdId");
			// The Lua name getGoogleAdId is bound to extra_getGoogleAdId, not to getGoogleAdId
			// directly.
			LuaInterface.LuaDLL.lua_pushcfunction(L, extra_getGoogleAdId);
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "getGoogleAdId");
			// Hands the filled table to LuaStatic as the class table for the Adjust type.
			LuaInterface.LuaStatic.RegisterClassTable(L, typeof(com.adjust.sdk.Adjust));
            // Pops the one table this method pushed.
            LuaInterface.LuaDLL.lua_pop(L, 1);
		}

		/// <summary>
		/// Links the class table into a metatable chain and publishes it to Lua; the stack notes
		/// below name the class table C and track every push and pop.
		/// </summary>
		public static void SetMtLink(System.IntPtr L)
		{
            LuaInterface.LuaDLL.setCurrentMtName("Adjust_");

			// Pushes the class table C for the Adjust type.
			LuaInterface.LuaStatic.GetClassTable(L, typeof(com.adjust.sdk.Adjust));

			// When GetClassMetatable finds a metatable it sits on top, and lua_setmetatable pops
			// it into C's metatable, leaving only C.
			if (LuaInterface.LuaStatic.GetClassMetatable(L, typeof(com.adjust.sdk.Adjust)))
			{
				LuaInterface.LuaDLL.lua_setmetatable(L, -2);
			}

			// Starts table M, named Adjust, with GameObjectGC as its __gc; after the two field
			// stores the stack holds C, M.
			LuaInterface.LuaDLL.lua_newtable(L);
			LuaInterface.LuaDLL.lua_pushstring(L, "Adjust");
			LuaInterface.LuaDLL.lua_setfield(L, -2, "name");
			LuaInterface.LuaDLL.lua_pushcfunction(L, LuaInterface.LuaStatic.GameObjectGC);
			LuaInterface.LuaDLL.wlua_setcfuncfield(L, -2, "__gc");
			// Pushes table T and the global createcstable; each pushvalue(-4) then reaches back
			// past the three newer slots, copying C, M and T in that order, so createcstable is
			// called with (C, M, T).
			LuaInterface.LuaDLL.lua_newtable(L);
			LuaInterface.LuaDLL.lua_getglobal(L, "createcstable");
			LuaInterface.LuaDLL.lua_pushvalue(L, -4);
			LuaInterface.LuaDLL.lua_pushvalue(L, -4);
			LuaInterface.LuaDLL.lua_pushvalue(L, -4);
			// lua_pcall pops the function and its three arguments and asks for no results, leaving
			// C, M, T.
			LuaInterface.LuaDLL.lua_pcall(L, 3, 0, 0);
			// Makes T the metatable of M and pops T, leaving C, M.
			LuaInterface.LuaDLL.lua_setmetatable(L, -2);
			// With package and package.loaded pushed, M sits at -3 and is stored as
			// loaded["com.adjust.sdk.Adjust"], so require with that name returns M.
			LuaInterface.LuaDLL.lua_getglobal(L, "package");
			LuaInterface.LuaDLL.lua_getfield(L, -1, "loaded");
			LuaInterface.LuaDLL.lua_pushvalue(L, -3);
			LuaInterface.LuaDLL.lua_setfield(L, -2, "com.adjust.sdk.Adjust");

            // M is also bound to the global Adjust, but only when the mapper accepts the short
            // name Adjust.
            if (LuaStringToTypeMapper.Instance.IsValidTypeShortName("Adjust"))
            {
                LuaInterface.LuaDLL.lua_pushvalue(L, -3);
                LuaInterface.LuaDLL.lua_setglobal(L, "Adjust");
            }

			// Pushes M once more for RegisterUserdataMetatable; at this point five values sit
			// above the starting stack (C, M, package, loaded and this copy), which is the count
			// the final pop removes.
			LuaInterface.LuaDLL.lua_pushvalue(L, -3);
			LuaInterface.LuaStatic.RegisterUserdataMetatable(L, typeof(com.adjust.sdk.Adjust));
			LuaInterface.LuaDLL.lua_pop(L, 5);
		} 
		
		/// <summary>
		/// The SDK delivers the id through a callback, so this wrapper takes a Lua function at
		/// index 1 instead of returning a value, and returns 0 at once; Lua gets the id only when
		/// the Action runs.
		/// </summary>
		[global::LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.lua_CFunction))]
		public static int getGoogleAdId(IntPtr L)
		{
			try
			{
				// CheckFunction guards index 1 as a function; the copy pushed next is what
				// CreateRef takes a registry reference to, keeping the function reachable after
				// this call returns.
				LuaInterface.LuaStatic.CheckFunction(L, 1);
                LuaInterface.LuaDLL.lua_pushvalue(L, 1);
                
                LuaInterface.LuaRegistryRef callback = LuaInterface.LuaRegistryRef.CreateRef(L);

				System.Action<string> arg0 = (adid) =>
									{
                                        // If the global wLua state is gone when the id arrives,
                                        // the callback does nothing.
                                        if (null == wLua.L)
                                        {
                                            return;
                                        }
                                        
										// Pushes the stored function and releases its registry
										// reference, so the reference serves a single delivery;
										// the id string is then pushed as the one argument, and
										// wLua.L.Call(1) runs the function with it.
										callback.PushValue(L);
                                        callback.Unref(L);
										LuaInterface.LuaDLL.lua_pushstring(L, adid);
										wLua.L.Call(1);
									}
									;
				
				// Passes the Action to the SDK, which decides when it is invoked.
				com.adjust.sdk.Adjust.getGoogleAdId(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaInterface.LuaDLL.wlua_error(L, e);
			}
		}
		
		/// <summary>
		/// objs refers to the same dictionary instance as LuaStatic.objs, since the field copies
		/// the reference, not the entries.
		/// </summary>
		public static readonly System.Collections.Generic.Dictionary<long, object> objs = LuaInterface.LuaStatic.objs;
	}
}
