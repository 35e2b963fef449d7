/*
 * Native functions that Lua scripts call as C functions. They load assets synchronously or
 * asynchronously, with an optional simulated delay, and they manage the resource cache and loader
 * settings. They also attach movement behaviors to a game object's ECObjectComponent. Each
 * function reads its arguments from the Lua stack by position, raises a Lua error with a message
 * when an argument has the wrong type, and returns how many values it pushed. The setters store
 * loader defaults and delay settings in shared static fields, and LuaAsyncLoadResource reads them
 * on every call. Lua callbacks are pinned in the registry with luaL_ref and released when the
 * callback runs or is cleared.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using LuaInterface;

public partial class GameLuaInterface
{
    static Action<GameObject, string, object, object> CallMethod;
    static Func<UnityEngine.Object, bool> CheckNull;
    static Comparison<TypeNameCount> CompareTypeNameCount;

    /// <summary>
    /// Pushes CUR_CODE_VERSION as a Lua number; the return value 1 tells Lua that one result is on
    /// the stack.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int GetCurCodeVersion(IntPtr L)
    {
        LuaDLL.lua_pushnumber(L, CUR_CODE_VERSION);
        return 1;
    }

    /// <summary>
    /// Forwards straight to ECGameUtility.SimuCrash and gives no values back to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SimuCrash(IntPtr L)
    {
        ECGameUtility.SimuCrash();
        return 0;
    }
    /// <summary>
    /// Reads the two topmost stack values, which are the last two arguments. Both are typed as
    /// System.Object, so == is reference equality: two distinct wrappers of equal content compare
    /// false. The order of the two arguments does not change the result.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int Equals(IntPtr L)
    {
        System.Object arg0 = Funcs.GetObj(L, -1);
        System.Object arg1 = Funcs.GetObj(L, -2);
        LuaDLL.lua_pushboolean(L, arg0 == arg1);
        return 1;
    }
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int PauseTrigger(IntPtr L)
    {
        //暂且pt为私有的，外部不能修改，减少引用
        int pt = 0;
        if (LuaDLL.lua_isnumber(L, 1))
        {
            pt = LuaDLL.lua_tointeger(L, 1);
        }
        string reason = string.Empty;
        if (LuaDLL.lua_isstring(L, 2))
        {
            reason = LuaDLL.lua_tostring(L, 2);
        }

        return 0;
    }

    /// <summary>
    /// lua_toboolean is false only for nil and false, so calling this with no argument sets the
    /// default to false. LuaAsyncLoadResource uses this default whenever its fourth argument is not
    /// a boolean.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetDefaultSyncIO(IntPtr L)
    {
        bool bSyncIO = LuaDLL.lua_toboolean(L, 1);

        m_bDefaultSyncIO = bSyncIO;
        return 0;
    }

    /// <summary>
    /// Same pattern as SetDefaultSyncIO; LuaAsyncLoadResource uses this default when its fifth
    /// argument is not a boolean.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetDefaultCreateImmidiate(IntPtr L)
    {
        bool bCreateImmidiate = LuaDLL.lua_toboolean(L, 1);
        m_bDefaultCreateImmediate = bCreateImmidiate;
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetLoadTimeLimit(IntPtr L)
    {
        double loadTimeLimit = LuaDLL.lua_tonumber(L, 1);
        // The Lua number arrives as a double and is narrowed to float before it reaches the
        // loader.
        AssetUtility.ResourceLoader.LoadTimeLimit = (float)loadTimeLimit;
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetCreateImmidiateThreshold(IntPtr L)
    {
        int createImmidiateThreshold = LuaDLL.lua_tointeger(L, 1);
        AssetUtility.ResourceLoader.CreateImmidiateThreshold = createImmidiateThreshold;
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int EnableCreateImmidiateThreshold(IntPtr L)
    {
        // Any value other than nil or false enables the threshold.
        bool enable = LuaDLL.lua_toboolean(L, 1);
        AssetUtility.ResourceLoader.EnableCreateImmidiateThreshold = enable;
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetResDelay(IntPtr L)
    {
        // Parameter 1 is the simulated delay in seconds. Parameter 2 decides whether cache hits are
        // delayed as well.
        double resDelay = LuaDLL.lua_tonumber(L, 1);
        bool resDelayOnCache = LuaDLL.lua_toboolean(L, 2);

        // A value of exactly zero makes LuaAsyncLoadResource skip the delay wrapper entirely; any
        // other value turns on the delayed path for every later async load.
        m_resDelay = (float)resDelay;
        m_resDelayOnCache = resDelayOnCache;
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int GetResDelay(IntPtr L)
    {
        // Results are returned in the same order SetResDelay takes them: delay first, then the
        // cache flag.
        LuaDLL.lua_pushnumber(L, m_resDelay);
        LuaDLL.lua_pushboolean(L, m_resDelayOnCache);
        return 2;
    }

    /// <summary>
    /// Coroutine started by the delayed path of LuaAsyncLoadResource: it waits the given seconds
    /// with Unity's WaitForSeconds, then hands the already-loaded asset to the callback.
    /// </summary>
    static IEnumerator DelayCallOnLoadFinish(float delay, Action<UnityEngine.Object> callback, UnityEngine.Object asset)
    {
        yield return new WaitForSeconds(delay);
        callback(asset);
    }
    //Client1==================================================================================================================
    //从assetbundle异步加载一个资源
    //bundlename，资源名字，是否异步，asset加载好后回调一个lua function
    //function LuaAsyncLoadResource(var string bundleName, var function(retObj) end, var bool bAsync)
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int LuaAsyncLoadResource(IntPtr L)
    {
        // Only the name and the callback are required. Arguments 3 to 5 are optional and take
        // effect only when they are real booleans, so passing nil keeps the default.
        if (!LuaDLL.lua_isstring(L, 1))
        {
            LuaDLL.lua_pushstring(L, "LuaAsyncLoadResource: first param must be string");
            LuaDLL.lua_error(L);
            return 1;
        }

        string resname = LuaDLL.lua_tostring(L, 1);

        if (!LuaDLL.lua_isfunction(L, 2))
        {
            LuaDLL.lua_pushstring(L, "LuaAsyncLoadResource: second param must be function");
            LuaDLL.lua_error(L);
            return 1;
        }

        // True by default, which selects the AsyncLoadResourceAndCleanUp variant; passing false
        // picks the plain AsyncLoadResource.
        bool unloadFlag = true;
        if (LuaDLL.lua_isboolean(L, 3))
        {
            unloadFlag = LuaDLL.lua_toboolean(L, 3);
        }

        // Per-call overrides fall back to the shared defaults set by SetDefaultSyncIO and
        // SetDefaultCreateImmidiate.
        bool syncIO = m_bDefaultSyncIO;
        if (LuaDLL.lua_isboolean(L, 4))
        {
            syncIO = LuaDLL.lua_toboolean(L, 4);
        }

        bool createImmidiate = m_bDefaultCreateImmediate;
        if (LuaDLL.lua_isboolean(L, 5))
        {
            createImmidiate = LuaDLL.lua_toboolean(L, 5);
        }

        // luaL_ref pops the value it stores, so the callback is copied to the top first and
        // argument 2 stays in place.
        LuaDLL.lua_pushvalue(L, 2);
        // The registry keeps the callback function alive after this call returns, until the load
        // completes and the reference is released.
        int callbackRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

        // Runs once the load completes, possibly long after this C function has returned. It only
        // uses the registry reference and whatever it pushes itself, never this call's original
        // arguments.
        Action<UnityEngine.Object> callback = (UnityEngine.Object asset) =>
        {
            // When the Lua state behind wLua has gone away, the callback returns before touching
            // the stack or the registry.
            if (wLua.L == null)
            {
                return;
            }
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);
            // The reference is released as soon as the function is fetched, so the registry slot
            // is freed even if the Lua callback errors.
            LuaDLL.luaL_unref(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);

            // A nil here means the slot no longer holds a function; it is popped so the stack
            // stays balanced.
            if (LuaDLL.lua_isnil(L, -1))
            {
                LuaDLL.lua_pop(L, 1);
                return;
            }

            // The stack now holds two copies of the callback. The upper copy and the single
            // argument are consumed by the protected call, and the lower copy stays behind for
            // error reporting.
            LuaDLL.lua_pushvalue(L, -1);
            if (asset != null)
            {
                LuaStatic.AddGameObject2Lua(L, asset);
            }
            else
            {
                // A copy of the function is handed to GetFunctionInfo so the warning can name the
                // callback. The callback is then still invoked, with nil as its argument.
                LuaDLL.lua_pushvalue(L, -1);
                string cbFuncInfo = wLua.L.GetFunctionInfo();
                Debug.LogWarning("LuaAsyncLoadResource failed to load: " + resname + ", cb: " + cbFuncInfo);
                LuaDLL.lua_pushnil(L);
            }
            // In debug builds the profiler times only the Lua callback, not the loading work.
            if (UnityDebugHelper.DebugBuildFlag) ECUtility.GameTimeProfiler.StartRecordTime();
            // One argument (the asset or nil) and no expected results.
            bool bCallSucceed = wLua.L.PCallWithFunctionInfo(1, 0);
            if (UnityDebugHelper.DebugBuildFlag) ECUtility.GameTimeProfiler.StopRecordTime();
            if (bCallSucceed)
            {
                // On success only the kept copy of the callback is left, and it is popped here.
                LuaDLL.lua_pop(L, 1);
            }
            else
            {
                // On failure the stack holds the kept callback and then the error. A copy of the
                // callback is pushed for GetFunctionInfo; afterwards -1 is read as the error text
                // and two slots are popped, leaving the stack as it was before the callback ran.
                LuaDLL.lua_pushvalue(L, -2);
                string cbFuncInfo = wLua.L.GetFunctionInfo();
                string errDesc = "@LoadCallBack:" + cbFuncInfo + "@@@" + LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_pop(L, 2);
                Debug.LogError(errDesc);
            }
        };

        // With no simulated delay the real callback goes straight to the resource manager.
        if (m_resDelay == 0f)
        {
            if (unloadFlag)
            {
                AssetUtility.ResourceManager.AsyncLoadResourceAndCleanUp(resname, syncIO, createImmidiate, callback);
            }
            else
            {
                AssetUtility.ResourceManager.AsyncLoadResource(resname, syncIO, createImmidiate, callback);
            }
        }
        else
        {
            // Stays true while the resource manager call below is still running. A completion
            // delivered synchronously inside that call, such as a cache hit, still sees true;
            // completions arriving after the call has returned see false.
            bool bSyncReturnFlag = true;
            Action<UnityEngine.Object> internalCb = (UnityEngine.Object asset) =>
            {
                // The delay applies to every completion when m_resDelayOnCache is set. Otherwise
                // it applies only to completions that arrive after the load call has returned;
                // synchronous ones run the callback at once.
                if (m_resDelayOnCache || !bSyncReturnFlag)
                {
                    // The wait is 0.5 + NextDouble()/2 times m_resDelay, between half and all of
                    // it. For example, m_resDelay = 2 gives a wait from 1.0 up to just under 2.0
                    // seconds.
                    EntryPoint.Instance.StartCoroutine(DelayCallOnLoadFinish(m_resDelay * (float)(0.5 + (new System.Random()).NextDouble() / 2), callback, asset));
                }
                else
                {
                    callback(asset);
                }
            };
            if (unloadFlag)
            {
                AssetUtility.ResourceManager.AsyncLoadResourceAndCleanUp(resname, syncIO, createImmidiate, internalCb);
            }
            else
            {
                AssetUtility.ResourceManager.AsyncLoadResource(resname, syncIO, createImmidiate, internalCb);
            }
            // Cleared only after the load call returns, so any later completion counts as
            // asynchronous.
            bSyncReturnFlag = false;
        }
        

        // Nothing is returned directly; the asset reaches Lua only through the callback.
        return 0;
    }

    //从asssetbundle同步加载一个资源
    //function LuaSyncLoadResource(var string bundleName)
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int LuaSyncLoadResource(IntPtr L)
    {
        // On the normal path exactly one value is returned: the loaded asset wrapped for Lua, or
        // nil with a logged warning when loading fails.
        if (!LuaDLL.lua_isstring(L, 1))
        {
            LuaDLL.lua_pushstring(L, "LuaSyncLoadResource: first param must be string");
            LuaDLL.lua_error(L);
            return 1;
        }

        string resname = LuaDLL.lua_tostring(L, 1);
        // As in LuaAsyncLoadResource, the cleanup variant is used unless a boolean false is passed
        // as the second argument.
        bool unloadFlag = true;
        if (LuaDLL.lua_isboolean(L, 2))
        {
            unloadFlag = LuaDLL.lua_toboolean(L, 2);
        }

        UnityEngine.Object asset;
        if (unloadFlag)
        {
            asset = AssetUtility.ResourceManager.LoadResourceAndCleanUp(resname);
        }
        else
        {
            asset = AssetUtility.ResourceManager.LoadResource(resname);
        }

        if (asset != null)
        {
            LuaStatic.AddGameObject2Lua(L, asset);
        }
        else
        {
            Debug.LogWarning("LuaSyncLoadResource failed to load: " + resname);
            LuaDLL.lua_pushnil(L);
        }

        return 1;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int LuaUnloadCachedBundleRecursively(IntPtr L)
    {
        if (!LuaDLL.lua_isstring(L, 1))
        {
            LuaDLL.lua_pushstring(L, "LuaUnloadCachedBundleRecursively: first param must be string");
            LuaDLL.lua_error(L);
            return 1;
        }

        string resname = LuaDLL.lua_tostring(L, 1);
        // Unlike the loading calls, this one goes through ResourceManager.Instance.
        AssetUtility.ResourceManager.Instance.UnloadCachedBundleRecursively(resname);
        return 1;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int PrintResourceCache(IntPtr L)
    {
        AssetUtility.ResourceManager.PrintAllResources();
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int ClearResourceCache(IntPtr L)
    {
        AssetUtility.ResourceManager.UnloadAllResources();
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    static int SetFileLoaderLowPriority(IntPtr L)
    {
        bool lowPriority = LuaDLL.lua_toboolean(L, 1);
        // A truthy argument lowers the file loader thread to BelowNormal; nil, false or a missing
        // argument restores Normal.
        AssetUtility.FileLoader.SetThreadPriority(lowPriority ? System.Threading.ThreadPriority.BelowNormal : System.Threading.ThreadPriority.Normal);
        return 0;
    }

    //参数位置是含local L的索引，不是函数栈中索引
    private static OnBehaviorFinsh SetBehaviorOnFinishCallback(IntPtr L, int nCallBackIndex)
    {
        LuaDLL.lua_pushvalue(L, nCallBackIndex);
        int callbackRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

        return new OnBehaviorFinsh(delegate(BehaviorFinishState FinishState)
        {
            if (wLua.L == null)
            {
                return;
            }
            // Clear drops the reference so the registry does not keep the function alive.
            if(FinishState == BehaviorFinishState.Clear)
            {
                LuaDLL.luaL_unref(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);
            }
            else
            {
                LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);
                // The reference is freed before the call so it is released even if the Lua call
                // raises.
                LuaDLL.luaL_unref(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);

                LuaDLL.lua_pushinteger(L, (int)FinishState);
                wLua.L.Call(1);
            }
        });
    }

    //参数位置是含local L的索引，不是函数栈中索引
    private static OnBehaviorTick SetBehaviorOnTickCallback(IntPtr L, int nCallBackIndex)
    {
        LuaDLL.lua_pushvalue(L, nCallBackIndex);
        int callbackRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

        return new OnBehaviorTick(delegate(bool bEnd)
        {
            if (wLua.L == null)
            {
                return false;
            }
            if (bEnd)
            {
                LuaDLL.luaL_unref(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);
                return false;
            }
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, callbackRef);
            wLua.L.Call(0);
            // The single result left by the call is read as a boolean and popped, keeping the
            // stack balanced between ticks.
            bool boRet = LuaDLL.lua_toboolean(L, -1);
            LuaDLL.lua_pop(L, 1);

            return boRet;
        });
    }

    /// <summary>
    /// Expects, in order: a game object userdata, a sub-type number, a vector3 table for the
    /// destination, a speed number, and an optional callback function. nParamIndex moves forward
    /// with each check so error messages report the exact position.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int AddMoveBehavior(IntPtr L)
    {
        int nParamIndex = 1;
        if (!LuaDLL.lua_isuserdata(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddMoveBehavior: param {0} must be gameobject", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        IntPtr userdata = LuaDLL.lua_touserdata(L, nParamIndex);
        GameObject ecObj = null;
        System.Object tmpObj = null;
        // When the userdata does not map to a known object, a traceback is pushed as the error
        // message instead of a custom one.
        if (LuaStatic.GetObj(userdata, out tmpObj))
        {
            ecObj = (GameObject)tmpObj;
        }
        else
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        // The object must carry an ECObjectComponent; without one the call raises an error with a
        // traceback.
        ECObjectComponent ecobjComp = ecObj.GetComponent<ECObjectComponent>();
        if (ecobjComp == null)
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        //behaviorSubType
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L, string.Format("AddMoveBehavior: param {0} must be number(eSubType)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        // The Lua number is truncated to int and cast to the enum without any range check.
        BehaviorSubType eSubType = (BehaviorSubType)(int)LuaDLL.lua_tonumber(L, nParamIndex);
        //destpos
        ++nParamIndex;
        if (!LuaDLL.lua_istable(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L, string.Format("AddMoveBehavior: param {0} must be vector3(destPos)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        Vector3 destPos = LuaStatic.ReadVector3FromLua(L, nParamIndex);
        //speed
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L, string.Format("AddMoveBehavior: param {0} must be float(speed)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        float speed = LuaDLL.lua_tofloat(L, nParamIndex);
        //callback
        ++nParamIndex;
        // The callback is present only when the stack reaches position 5. A call with four
        // arguments passes a null callback, while a fifth argument that is not a function raises
        // an error.
        bool bHasCallBack = LuaDLL.lua_gettop(L) >= nParamIndex;
        if (bHasCallBack && !LuaDLL.lua_isfunction(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L, string.Format("AddMoveBehavior: param {0} must be function(callback)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        OnBehaviorFinsh callback = null;
        if (bHasCallBack)
        {
            // Pins the function now; the component later calls the delegate with its finish state.
            callback = SetBehaviorOnFinishCallback(L, nParamIndex);
        }
        ecobjComp.AddMoveBehavior(eSubType
        , destPos
        , speed
        , callback
        );
        return 0;
    }

    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int ChangeHPMoveBehParam(IntPtr L)
    {
        // All eight arguments are required: object, sub-type, freefall duration, fly-up/down mode,
        // destination, speed, skill-move flag and vertical-freefall flag. Unlike the Add
        // functions, this one takes no callback.
        int nParamIndex = 1;
        if (!LuaDLL.lua_isuserdata(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be gameobject", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        IntPtr userdata = LuaDLL.lua_touserdata(L, nParamIndex);
        GameObject ecObj = null;
        System.Object tmpObj = null;
        if (LuaStatic.GetObj(userdata, out tmpObj))
        {
            ecObj = (GameObject)tmpObj;
        }
        else
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        ECObjectComponent ecobjComp = ecObj.GetComponent<ECObjectComponent>();
        if (ecobjComp == null)
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        //behaviorSubType
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be number(eSubType)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        BehaviorSubType eSubType = (BehaviorSubType)(int)LuaDLL.lua_tonumber(L, nParamIndex);
        //freefallDur
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be number(freefallDur)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        float freefallDur = LuaDLL.lua_tofloat(L, nParamIndex);
        //nFlyUpDown
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be number(nFlyUpDown)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        // Truncated to int and cast to FlyUpDown without any range check.
        FlyUpDown nFlyUpDown = (FlyUpDown)(int)LuaDLL.lua_tonumber(L, nParamIndex);
        //destpos
        ++nParamIndex;
        if (!LuaDLL.lua_istable(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be vector3(destPos)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        Vector3 destPos = LuaStatic.ReadVector3FromLua(L, nParamIndex);
        //speed
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be float(speed)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        float speed = LuaDLL.lua_tofloat(L, nParamIndex);
        //bSkillMove
        ++nParamIndex;
        if (!LuaDLL.lua_isboolean(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be bool(bSkillMove)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        bool bSkillMove = LuaDLL.lua_toboolean(L, nParamIndex);
        //bFreefallVertdown
        ++nParamIndex;
        if (!LuaDLL.lua_isboolean(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("ChangeHPMoveBehParam: param {0} must be bool(bFreefallVertdown)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        bool bFreefallVertdown = LuaDLL.lua_toboolean(L, nParamIndex);
        ++nParamIndex;
        ecobjComp.ChangeHPMoveBehParam(eSubType
        , freefallDur
        , nFlyUpDown
        , destPos
        , speed
        , bSkillMove
        , bFreefallVertdown
        );
        return 0;
    }

    /// <summary>
    /// The first eight arguments are required: object, reuse flag, sub-type, freefall duration,
    /// fly-up/down mode, destination, speed and skill-move flag. After them come, in order, the
    /// optional JumpSpeedV, JumpUpG, JumpDownG and JumpMaxTime (each defaulting to 0),
    /// bFreefallVertdown (default true) and a callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua_CFunction))]
    public static int AddHPMoveBehavior(IntPtr L)
    {
        int nParamIndex = 1;
        if (!LuaDLL.lua_isuserdata(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be gameobject", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        IntPtr userdata = LuaDLL.lua_touserdata(L, nParamIndex);
        GameObject ecObj = null;
        System.Object tmpObj = null;
        if (LuaStatic.GetObj(userdata, out tmpObj))
        {
            ecObj = (GameObject)tmpObj;
        }
        else
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        ECObjectComponent ecobjComp = ecObj.GetComponent<ECObjectComponent>();
        if (ecobjComp == null)
        {
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        //bReUse
        ++nParamIndex;
        if (!LuaDLL.lua_isboolean(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be boolean(bReUse)", nParamIndex));
            LuaStatic.traceback(L, "Lua traceback:");
            LuaDLL.lua_error(L);
            return 1;
        }
        bool bReUse = LuaDLL.lua_toboolean(L, nParamIndex);
        //behaviorSubType
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be number(eSubType)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        BehaviorSubType eSubType = (BehaviorSubType)(int)LuaDLL.lua_tonumber(L, nParamIndex);
        //freefallDur
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be number(freefallDur)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        float freefallDur = LuaDLL.lua_tofloat(L, nParamIndex);
        //nFlyUpDown
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be number(nFlyUpDown)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        FlyUpDown nFlyUpDown = (FlyUpDown)(int)LuaDLL.lua_tonumber(L, nParamIndex);
        //destpos
        ++nParamIndex;
        if (!LuaDLL.lua_istable(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be vector3(destPos)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        Vector3 destPos = LuaStatic.ReadVector3FromLua(L, nParamIndex);
        //speed
        ++nParamIndex;
        if (!LuaDLL.lua_isnumber(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L, string.Format("AddMoveBehavior: param {0} must be float(speed)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        float speed = LuaDLL.lua_tofloat(L, nParamIndex);
        //bSkillMove
        ++nParamIndex;
        if (!LuaDLL.lua_isboolean(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be bool(bSkillMove)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        bool bSkillMove = LuaDLL.lua_toboolean(L, nParamIndex);
        //JumpSpeedV
        ++nParamIndex;
        float JumpSpeedV = 0f;
        // Optional arguments are detected by stack height, so to pass a later one every earlier
        // one must be given a valid value; a nil placeholder fails its type check. For example,
        // ten arguments set JumpSpeedV and JumpUpG, leave the rest at their defaults, and pass no
        // callback.
        if (LuaDLL.lua_gettop(L) >= nParamIndex)
        {
            if (!LuaDLL.lua_isnumber(L, nParamIndex))
            {
                LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be float(JumpSpeedV)", nParamIndex));
                LuaDLL.lua_error(L);
                return 1;
            }
            JumpSpeedV = LuaDLL.lua_tofloat(L, nParamIndex);
        }
        //JumpUpG
        ++nParamIndex;
        float JumpUpG = 0f;
        if (LuaDLL.lua_gettop(L) >= nParamIndex)
        {
            if (!LuaDLL.lua_isnumber(L, nParamIndex))
            {
                LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be float(JumpUpG)", nParamIndex));
                LuaDLL.lua_error(L);
                return 1;
            }
            JumpUpG = LuaDLL.lua_tofloat(L, nParamIndex);
        }
        //JumpDownG
        ++nParamIndex;
        float JumpDownG = 0f;
        if (LuaDLL.lua_gettop(L) >= nParamIndex)
        {
            if (!LuaDLL.lua_isnumber(L, nParamIndex))
            {
                LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be float(JumpDownG)", nParamIndex));
                LuaDLL.lua_error(L);
                return 1;
            }
            JumpDownG = LuaDLL.lua_tofloat(L, nParamIndex);
        }
        //JumpMaxTime
        ++nParamIndex;
        float JumpMaxTime = 0f;
        if (LuaDLL.lua_gettop(L) >= nParamIndex)
        {
            if (!LuaDLL.lua_isnumber(L, nParamIndex))
            {
                LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be float(JumpMaxTime)", nParamIndex));
                LuaDLL.lua_error(L);
                return 1;
            }
            JumpMaxTime = LuaDLL.lua_tofloat(L, nParamIndex);
        }
        //bFreefallVertdown
        ++nParamIndex;
        // Unlike the jump values, this flag defaults to true when the argument is absent.
        bool bFreefallVertdown = true;
        if (LuaDLL.lua_gettop(L) >= nParamIndex)
        {
            if (!LuaDLL.lua_isboolean(L, nParamIndex))
            {
                LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be bool(bFreefallVertdown)", nParamIndex));
                LuaDLL.lua_error(L);
                return 1;
            }
            bFreefallVertdown = LuaDLL.lua_toboolean(L, nParamIndex);
        }
        //callback
        ++nParamIndex;
        // The callback sits at position 14, after all optional values, so supplying it requires
        // the five optional arguments before it.
        bool bHasCallBack = LuaDLL.lua_gettop(L) >= nParamIndex;
        if (bHasCallBack && !LuaDLL.lua_isfunction(L, nParamIndex))
        {
            LuaDLL.lua_pushstring(L,string.Format("AddHPMoveBehavior: param {0} must be function(callback)", nParamIndex));
            LuaDLL.lua_error(L);
            return 1;
        }
        OnBehaviorFinsh callback = null;
        if (bHasCallBack)
        {
            callback = SetBehaviorOnFinishCallback(L, nParamIndex);
        }
        ++nParamIndex;
        // The component receives the arguments in a different order from Lua: the callback comes
        // right after bSkillMove, ahead of the jump parameters and the freefall flag.
        ecobjComp.AddHPMoveBehavior(bReUse
        , eSubType
        , freefallDur
        , nFlyUpDown
        , destPos
        , speed
        , bSkillMove
        , callback
        , JumpSpeedV
        , JumpUpG
        , JumpDownG
        , JumpMaxTime
        , bFreefallVertdown
        );
        return 0;
    }
}
