using com.adjust.sdk;
using com.game.hud;
using com.zenvalor.game.install;
using com.zenvalor.game.proto.chat.req;
using com.zenvalor.im.api;
using com.zenvalor.videoRecord_android.api;
using FlowGroup.Crypto;
using LuaInterface;
using LuaPanda;
using MYProto;
using NemoProfiler;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using UnityEngine;
using Assets.Scripts.LuaEngine;

public partial class GameLuaInterface
{
    /// <summary>
    /// Null until Register runs. Each call to Register replaces it with a fresh table, so the field
    /// always holds the table from the last registration.
    /// </summary>
    internal static LuaInterface.LuaL_Reg[] Lua_funcs = null;

    /// <summary>
    /// MonoPInvokeCallback lets AOT builds such as IL2CPP produce the native entry point Lua calls
    /// into. Handlers passed to Lua this way must stay static, and each one keeps this attribute.
    /// </summary>
    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int StopItween(IntPtr L)
    {
        // Argument 1 has to be a userdata that LuaStatic can map back to a managed object. Any
        // other value, including nil, fails GetObj and takes the error branch.
        IntPtr ptr = LuaDLL.lua_touserdata(L, 1);
        GameObject go = null;
        object o;
        // GetObj only says whether the pointer maps to a managed object, not what type it is. A
        // mapped object that is not a GameObject makes the cast below throw InvalidCastException
        // instead of raising a Lua error.
        if (LuaInterface.LuaStatic.GetObj(ptr, out o))
        {
            go = (GameObject)o;
        }
        else
        {
            // The traceback runs before lua_error so the error carries the Lua call stack of the
            // script that passed the bad argument.
            LuaInterface.LuaStatic.traceback(L, "Lua traceback:");
            LuaInterface.LuaDLL.lua_error(L);
            return 1;
        }

        // iTween.Stop with a GameObject stops every tween on that object, not a single named one.
        iTween.Stop(go);

        // Returns 0 because nothing is pushed back to Lua.
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int PlayFullScreenMovie(IntPtr L)
    {
        // lua_tostring also accepts a number and passes on its string form. Other types give no
        // usable string, and that result goes straight through to PlayFullScreenMovie unchecked.
        string url = LuaDLL.lua_tostring(L, 1);
        // In Lua only nil and false are false, so 0 or an empty string still count as true here.
        // Leaving the argument out gives false.
        bool play_fwd = LuaDLL.lua_toboolean(L, 2);
        EntryPoint.Instance.PlayFullScreenMovie(url, play_fwd);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int AdjustRaiseEvent(IntPtr L)
    {
        // The token is passed to the Adjust SDK as it stands. A numeric Lua argument arrives as
        // its string form.
        string eventToken = LuaDLL.lua_tostring(L, 1);
        Adjust.trackEvent(new AdjustEvent(eventToken));
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int IsCurrentServerExp(IntPtr L)
    {
        // The answer comes from ResourceUpdate at each call and is not cached here.
        bool bExp = ResourceUpdate.IsCurrentServerExp();
        LuaDLL.lua_pushboolean(L, bExp);
        // Returns 1, the single boolean pushed above.
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.lua_CFunction))]
    public static int SaveCurrentServerInfo(IntPtr L)
    {
        // luaL_checkstring raises a Lua error when argument 1 or 2 is missing or is not a string
        // or number. In that case SaveCurrentServerInfo is never reached and nothing is saved.
        string region = LuaDLL.luaL_checkstring(L, 1);
        string exp_server_url = LuaDLL.luaL_checkstring(L, 2);
        // Argument 3 is optional: nil or a missing value turns no-update mode off, while any other
        // value, 0 included, turns it on.
        bool bNoUpdateMode = LuaDLL.lua_toboolean(L, 3);
        ResourceUpdate.SaveCurrentServerInfo(region, exp_server_url, bNoUpdateMode);
        return 0;
    }


    /// <summary>
    /// Builds the table of native handlers and installs it under GameUtil in the given Lua state.
    /// This has to run before any script calls GameUtil.
    /// </summary>
    public static void Register(System.IntPtr L)
    {
        // Each entry pairs the name scripts call with the static C# handler. The two names need
        // not match, for example AsyncLoad runs LuaAsyncLoadResource and SyncLoad runs
        // LuaSyncLoadResource. Renaming a string here breaks every script that uses the old name,
        // even though the C# still compiles.
        Lua_funcs = new LuaInterface.LuaL_Reg[]
                        {
                                new LuaInterface.LuaL_Reg("GetCurCodeVersion",	    new LuaInterface.lua_CFunction( GetCurCodeVersion) ),
                                new LuaInterface.LuaL_Reg("SimuCrash",	            new LuaInterface.lua_CFunction( SimuCrash) ),
                                new LuaInterface.LuaL_Reg("Equals",	                new LuaInterface.lua_CFunction( Equals) ),

                                //异步加载资源接口
                                new LuaInterface.LuaL_Reg("PauseTrigger",           new LuaInterface.lua_CFunction(PauseTrigger)),
                                new LuaInterface.LuaL_Reg("SetDefaultSyncIO",       new LuaInterface.lua_CFunction(SetDefaultSyncIO)),
                                new LuaInterface.LuaL_Reg("SetDefaultCreateImmidiate", new LuaInterface.lua_CFunction(SetDefaultCreateImmidiate)),
                                new LuaInterface.LuaL_Reg("SetLoadTimeLimit",       new LuaInterface.lua_CFunction(SetLoadTimeLimit)),
                                new LuaInterface.LuaL_Reg("SetCreateImmidiateThreshold", new LuaInterface.lua_CFunction(SetCreateImmidiateThreshold)),
                                new LuaInterface.LuaL_Reg("EnableCreateImmidiateThreshold", new LuaInterface.lua_CFunction(EnableCreateImmidiateThreshold)),
                                new LuaInterface.LuaL_Reg("SetResDelay",		    new LuaInterface.lua_CFunction(SetResDelay) ),
                                new LuaInterface.LuaL_Reg("GetResDelay",		    new LuaInterface.lua_CFunction(GetResDelay) ),
                                new LuaInterface.LuaL_Reg("AsyncLoad",              new LuaInterface.lua_CFunction(LuaAsyncLoadResource)),
                                new LuaInterface.LuaL_Reg("SyncLoad",               new LuaInterface.lua_CFunction(LuaSyncLoadResource)),
                                new LuaInterface.LuaL_Reg("UnloadCachedBundleRecursively",  new LuaInterface.lua_CFunction(LuaUnloadCachedBundleRecursively)),
                                new LuaInterface.LuaL_Reg("PrintResourceCache",     new LuaInterface.lua_CFunction(PrintResourceCache)),
                                new LuaInterface.LuaL_Reg("ClearResourceCache",     new LuaInterface.lua_CFunction(ClearResourceCache)),
                                new LuaInterface.LuaL_Reg("SetFileLoaderLowPriority", new LuaInterface.lua_CFunction(SetFileLoaderLowPriority)),

                                //Actor Behavior
                                new LuaInterface.LuaL_Reg("AddMoveBehavior", new LuaInterface.lua_CFunction(AddMoveBehavior)),                                
                                new LuaInterface.LuaL_Reg("AddHPMoveBehavior", new LuaInterface.lua_CFunction(AddHPMoveBehavior)),
                                new LuaInterface.LuaL_Reg("ChangeHPMoveBehParam", new LuaInterface.lua_CFunction(ChangeHPMoveBehParam)),                                
                                new LuaInterface.LuaL_Reg("AddTurnBehavior", new LuaInterface.lua_CFunction(AddTurnBehavior)),
                                new LuaInterface.LuaL_Reg("AddJumpBehavior", new LuaInterface.lua_CFunction(AddJumpBehavior)),
                                new LuaInterface.LuaL_Reg("ChangeJumpTargetPos", new LuaInterface.lua_CFunction(ChangeJumpTargetPos)),
                                new LuaInterface.LuaL_Reg("AddChargeBehavior", new LuaInterface.lua_CFunction(AddChargeBehavior)),
                                new LuaInterface.LuaL_Reg("FindChargeBehavior", new LuaInterface.lua_CFunction(FindChargeBehavior)),
                                new LuaInterface.LuaL_Reg("RemoveChargeBehavior", new LuaInterface.lua_CFunction(RemoveChargeBehavior)),
                                new LuaInterface.LuaL_Reg("ChangeChargeTargetPos", new LuaInterface.lua_CFunction(ChangeChargeTargetPos)),
                                new LuaInterface.LuaL_Reg("AddHPJoystickMoveBehavior", new LuaInterface.lua_CFunction(AddHPJoystickMoveBehavior)),
                                new LuaInterface.LuaL_Reg("AddHPArcMoveBehavior", new LuaInterface.lua_CFunction(AddHPArcMoveBehavior)),
                                new LuaInterface.LuaL_Reg("ChangeHPArcMoveSpeed", new LuaInterface.lua_CFunction(ChangeHPArcMoveSpeed)),
                                new LuaInterface.LuaL_Reg("AddHPAutoMoveBehavior", new LuaInterface.lua_CFunction(AddHPAutoMoveBehavior)),
                                new LuaInterface.LuaL_Reg("RemoveBehavior", new LuaInterface.lua_CFunction(RemoveBehavior)),

                                //Actor Component
                                new LuaInterface.LuaL_Reg("AddECObjectComponent", new LuaInterface.lua_CFunction(AddECObjectComponent)),
                                new LuaInterface.LuaL_Reg("SetLightprobes",       new LuaInterface.lua_CFunction(SetLightprobes)),
                                new LuaInterface.LuaL_Reg("SetReflectionProbe",   new LuaInterface.lua_CFunction(SetReflectionProbe)),

                                //Netchannel
                                new LuaInterface.LuaL_Reg("GetServerGMTTime",   new LuaInterface.lua_CFunction(GetServerGMTTime)),
                                new LuaInterface.LuaL_Reg("GetServerTimeError", new LuaInterface.lua_CFunction(GetServerTimeError)),
                                new LuaInterface.LuaL_Reg("GetServerTimeThisWeek", new LuaInterface.lua_CFunction(GetServerTimeThisWeek)),
                                new LuaInterface.LuaL_Reg("GetTimeStampDateTime", new LuaInterface.lua_CFunction(GetTimeStampDateTime)),
                                new LuaInterface.LuaL_Reg("GetMillisecondsFromEpoch", new LuaInterface.lua_CFunction(GetMillisecondsFromEpoch)),
                                new LuaInterface.LuaL_Reg("GetTickCount",       new LuaInterface.lua_CFunction(GetTickCount)),
                                new LuaInterface.LuaL_Reg("GetServerSendTime",  new LuaInterface.lua_CFunction(GetServerSendTime)),
                                new LuaInterface.LuaL_Reg("GetServerDeltaTime", new LuaInterface.lua_CFunction(GetServerDeltaTime)),
                                new LuaInterface.LuaL_Reg("SetTimeZoneBias",    new LuaInterface.lua_CFunction(SetTimeZoneBias)),

                                new LuaInterface.LuaL_Reg("SystemLocalTime", new LuaInterface.lua_CFunction(SystemLocalTime)),

                                //Dispatch game pack
                                new LuaInterface.LuaL_Reg("OnPrtc_GameDataSend", new LuaInterface.lua_CFunction(OnPrtc_GameDataSend)),

                                //Screen auto sleep
                                new LuaInterface.LuaL_Reg("AddSleepTimeoutController", new LuaInterface.lua_CFunction(AddSleepTimeoutController)),
                                new LuaInterface.LuaL_Reg("SetSleepTimeoutController", new LuaInterface.lua_CFunction(SetSleepTimeoutController)),
                                new LuaInterface.LuaL_Reg("RemoveSleepTimeoutController", new LuaInterface.lua_CFunction(RemoveSleepTimeoutController)),

                                new LuaInterface.LuaL_Reg("GetProtoStream", new LuaInterface.lua_CFunction(GetProtoStream)),

                                new LuaInterface.LuaL_Reg("SetMoveStampSn", new LuaInterface.lua_CFunction(SetMoveStampSn)),

                                //Host component info
                                new LuaInterface.LuaL_Reg("RestHostComponentInfo", new LuaInterface.lua_CFunction(RestHostComponentInfo)),
                                new LuaInterface.LuaL_Reg("NotifyObjectPos", new LuaInterface.lua_CFunction(NotifyObjectPos)),

                                //NetChannel and game logic timer
                                new LuaInterface.LuaL_Reg("AddTimer",       new LuaInterface.lua_CFunction(AddTimer)),
                                new LuaInterface.LuaL_Reg("DelayTimer",     new LuaInterface.lua_CFunction(DelayTimer)),
                                new LuaInterface.LuaL_Reg("RemoveTimer",    new LuaInterface.lua_CFunction(RemoveTimer)),
                                new LuaInterface.LuaL_Reg("ResetTimer",     new LuaInterface.lua_CFunction(ResetTimer)),
                                new LuaInterface.LuaL_Reg("PrintTimer",     new LuaInterface.lua_CFunction(PrintTimer)),

                                //Global timer
                                new LuaInterface.LuaL_Reg("AddGlobalTimer",     new LuaInterface.lua_CFunction(AddGlobalTimer)),
                                new LuaInterface.LuaL_Reg("AddGlobalLateTimer", new LuaInterface.lua_CFunction(AddGlobalLateTimer)),
                                new LuaInterface.LuaL_Reg("RemoveGlobalTimer",  new LuaInterface.lua_CFunction(RemoveGlobalTimer)),
                                new LuaInterface.LuaL_Reg("ResetGlobalTimer",   new LuaInterface.lua_CFunction(ResetGlobalTimer)),
                                new LuaInterface.LuaL_Reg("SetGlobalTimer",     new LuaInterface.lua_CFunction(SetGlobalTimer)),     
                                new LuaInterface.LuaL_Reg("GetAllTimerDebugInfo",   new LuaInterface.lua_CFunction(GetAllTimerDebugInfo)),   

                                //Get client res versions
                                new LuaInterface.LuaL_Reg("GetResouceVersions", new LuaInterface.lua_CFunction(GetResouceVersions)),

                                //Hud Text                                
                                new LuaInterface.LuaL_Reg("PreloadHUDFont", new LuaInterface.lua_CFunction(PreloadHUDFont)),
                                new LuaInterface.LuaL_Reg("SetHudText", new LuaInterface.lua_CFunction(SetHudText)),
                                new LuaInterface.LuaL_Reg("ChangeTransObject", new LuaInterface.lua_CFunction(ChangeTransObject)),

                                //SkyBox                                
                                new LuaInterface.LuaL_Reg("AddSkyBoxBehavior", new LuaInterface.lua_CFunction(AddSkyBoxBehavior)),

                                new LuaInterface.LuaL_Reg( "SetSupportPlaneRaycastMask", new LuaInterface.lua_CFunction(SetSupportPlaneRaycastMask)),
                                new LuaInterface.LuaL_Reg( "GetSupportPlaneRaycastMask", new LuaInterface.lua_CFunction(GetSupportPlaneRaycastMask)),


                                //Raw new res api
                                new LuaInterface.LuaL_Reg( "RequestFx", new LuaInterface.lua_CFunction(RequestFx)),


                                //Sound
                                new LuaInterface.LuaL_Reg( "RequestSound", new LuaInterface.lua_CFunction(RequestSound)),
                                new LuaInterface.LuaL_Reg( "GetSoundMute", new LuaInterface.lua_CFunction(GetSoundMute)),
                                new LuaInterface.LuaL_Reg( "LoadAudioMixer", new LuaInterface.lua_CFunction(LoadAudioMixer)),
                                new LuaInterface.LuaL_Reg( "SetSoundMute", new LuaInterface.lua_CFunction(SetSoundMute)),
                                new LuaInterface.LuaL_Reg( "SetSoundMaxCount", new LuaInterface.lua_CFunction(SetSoundMaxCount)),

                                //Tool
                                new LuaInterface.LuaL_Reg( "Distance", new LuaInterface.lua_CFunction(Distance)),
                                new LuaInterface.LuaL_Reg( "DistanceH", new LuaInterface.lua_CFunction(DistanceH)),
                                new LuaInterface.LuaL_Reg( "Lerp", new LuaInterface.lua_CFunction(Lerp)),

                                //For performance test
                                new LuaInterface.LuaL_Reg( "ShowFPS", new LuaInterface.lua_CFunction(ShowFPS)),
                                new LuaInterface.LuaL_Reg( "ShowStat", new LuaInterface.lua_CFunction(ShowStat)),
                                new LuaInterface.LuaL_Reg( "ShowMemAlloc", new LuaInterface.lua_CFunction(ShowMemAlloc)),
                                new LuaInterface.LuaL_Reg( "ProtocolStatistic", new LuaInterface.lua_CFunction(ProtocolStatistic)),

                                //For adding customized stat infomation on screen
                                new LuaInterface.LuaL_Reg( "AddStatInfo", new LuaInterface.lua_CFunction(AddStatInfo)),
                                new LuaInterface.LuaL_Reg( "GetTotalTimerCount", new LuaInterface.lua_CFunction(GetTotalTimerCount)),
                                new LuaInterface.LuaL_Reg( "GetAssetsPath", new LuaInterface.lua_CFunction(GetAssetsPath)),
                                new LuaInterface.LuaL_Reg( "RemoveAllStatInfo", new LuaInterface.lua_CFunction(RemoveAllStatInfo)),

                                //Enable/disable static batching
                                new LuaInterface.LuaL_Reg( "StaticBatching", new LuaInterface.lua_CFunction(StaticBatching)),

                                //gen alpha tex for jpg
                                new LuaInterface.LuaL_Reg( "GenAlphaTexFromJPG", new LuaInterface.lua_CFunction(GenAlphaTexFromJPG)),

                                new LuaInterface.LuaL_Reg( "SetSkinRenderBones", new LuaInterface.lua_CFunction(SetSkinRenderBones)),

                                //UI log
                                new LuaInterface.LuaL_Reg( "SetUseNGUIGlobalNotify", new LuaInterface.lua_CFunction(SetUseNGUIGlobalNotify)),

                                //Region
                                new LuaInterface.LuaL_Reg("AddRegion", new LuaInterface.lua_CFunction(AddRegion)),
                                new LuaInterface.LuaL_Reg("ClearRegions", new LuaInterface.lua_CFunction(ClearRegions)),

                                new LuaInterface.LuaL_Reg("GC", new LuaInterface.lua_CFunction(GC)),
                                new LuaInterface.LuaL_Reg("GetMonoTotalMemory", new LuaInterface.lua_CFunction(GetMonoTotalMemory)),

                                new LuaInterface.LuaL_Reg("AddCoolDownData", new LuaInterface.lua_CFunction(AddCoolDownData)),
                                new LuaInterface.LuaL_Reg("UpdateCoolDownData", new LuaInterface.lua_CFunction(UpdateCoolDownData)),
                                new LuaInterface.LuaL_Reg("GetCoolDownData", new LuaInterface.lua_CFunction(GetCoolDownData)),
                                new LuaInterface.LuaL_Reg("AddCoolDownComponent", new LuaInterface.lua_CFunction(AddCoolDownComponent)),
                                new LuaInterface.LuaL_Reg("AddTimeStampCountDownComponent", new LuaInterface.lua_CFunction(AddTimeStampCountDownComponent)),

                                new LuaInterface.LuaL_Reg("AddDieFlyEffect", new LuaInterface.lua_CFunction(AddDieFlyEffect)),

                                new LuaInterface.LuaL_Reg("SetProgress", new LuaInterface.lua_CFunction(SetProgress)),

                                new LuaInterface.LuaL_Reg("SetShakeDetectorParam", new LuaInterface.lua_CFunction(SetShakeDetectorParam)),
                                new LuaInterface.LuaL_Reg("Utf8ToUnicode", new LuaInterface.lua_CFunction(Utf8ToUnicode)),
                                new LuaInterface.LuaL_Reg("UnicodeToUtf8", new LuaInterface.lua_CFunction(UnicodeToUtf8)),
                                new LuaInterface.LuaL_Reg("GetDestJumpPos", new LuaInterface.lua_CFunction(GetDestJumpPos)),
                                new LuaInterface.LuaL_Reg("GetPreciseSupportHeiByPos", new LuaInterface.lua_CFunction(GetPreciseSupportHeiByPos)),
                                new LuaInterface.LuaL_Reg("GetDestPosHeightFromCurPos", new LuaInterface.lua_CFunction(GetDestPosHeightFromCurPos)),

                                new LuaInterface.LuaL_Reg("GetSupportPlaneHeight", new LuaInterface.lua_CFunction(GetSupportPlaneHeight)),
                                new LuaInterface.LuaL_Reg("CheckArcPointAvailable", new LuaInterface.lua_CFunction(CheckArcPointAvailable)),
                                new LuaInterface.LuaL_Reg("CheckLinePointAvailable", new LuaInterface.lua_CFunction(CheckLinePointAvailable)),

                                new LuaInterface.LuaL_Reg("EnableHudText", new LuaInterface.lua_CFunction(EnableHudText)),
                                new LuaInterface.LuaL_Reg("EnableIOLog", new LuaInterface.lua_CFunction(EnableIOLog)),
                                new LuaInterface.LuaL_Reg("GetIOLog", new LuaInterface.lua_CFunction(GetIOLog)),
                                new LuaInterface.LuaL_Reg("EnableResLog", new LuaInterface.lua_CFunction(EnableResLog)),
                                new LuaInterface.LuaL_Reg("EnableLuaLog", new LuaInterface.lua_CFunction(EnableLuaLog)),
                                new LuaInterface.LuaL_Reg("SetWriteLogLevel", new LuaInterface.lua_CFunction(SetWriteLogLevel)),
                                new LuaInterface.LuaL_Reg("GetResLog", new LuaInterface.lua_CFunction(GetResLog)),
                                new LuaInterface.LuaL_Reg("GetAnnouncementDownloadURL", new LuaInterface.lua_CFunction(GetAnnouncementDownloadURL)),

                                new LuaInterface.LuaL_Reg("ToggleUIDebug", new LuaInterface.lua_CFunction(ToggleUIDebug)),

                                new LuaInterface.LuaL_Reg("FindResCache", new LuaInterface.lua_CFunction(FindResCache)),
                                new LuaInterface.LuaL_Reg("AddResCache", new LuaInterface.lua_CFunction(AddResCache)),
                                new LuaInterface.LuaL_Reg("UpdateResCache", new LuaInterface.lua_CFunction(UpdateResCache)),
                                new LuaInterface.LuaL_Reg("RemoveAllResCache", new LuaInterface.lua_CFunction(RemoveAllResCache)),
                                new LuaInterface.LuaL_Reg("GetResCacheCount", new LuaInterface.lua_CFunction(GetResCacheCount)),
                                new LuaInterface.LuaL_Reg("CreateFencingMesh", new LuaInterface.lua_CFunction(CreateFencingMesh)),
                                new LuaInterface.LuaL_Reg("CreateDirectoryForFile", new LuaInterface.lua_CFunction(CreateDirectoryForFile)),
                                new LuaInterface.LuaL_Reg("IsRunningInEditor", new LuaInterface.lua_CFunction(IsRunningInEditor)),

                                new LuaInterface.LuaL_Reg("GetMaxNGUIDepthRecursively", new LuaInterface.lua_CFunction(GetMaxNGUIDepthRecursively)),
                                new LuaInterface.LuaL_Reg("AddNGUIDepthRecursively", new LuaInterface.lua_CFunction(AddNGUIDepthRecursively)),

                                new LuaInterface.LuaL_Reg("NewGUID", new LuaInterface.lua_CFunction(NewGUID)),

                                new LuaInterface.LuaL_Reg("GetProgramCurrentVersionInfo", new LuaInterface.lua_CFunction(GetProgramCurrentVersionInfo)),
                                new LuaInterface.LuaL_Reg("IsEvaluation", new LuaInterface.lua_CFunction(IsEvaluation)),
                                new LuaInterface.LuaL_Reg("IsForceGuest", new LuaInterface.lua_CFunction(IsForceGuest)),
                                
                                new LuaInterface.LuaL_Reg("ReleaseAll", new LuaInterface.lua_CFunction(ReleaseAll)),
                                new LuaInterface.LuaL_Reg("UnloadUnusedAssets", new LuaInterface.lua_CFunction(UnloadUnusedAssets)),
                                new LuaInterface.LuaL_Reg("SetMaxResCacheCount", new LuaInterface.lua_CFunction(SetMaxResCacheCount)),
                                new LuaInterface.LuaL_Reg("SetMaxResCacheTime", new LuaInterface.lua_CFunction(SetMaxResCacheTime)),
                                new LuaInterface.LuaL_Reg("DisableBundleAfterAssetReleased", new LuaInterface.lua_CFunction(DisableBundleAfterAssetReleased)),
                                new LuaInterface.LuaL_Reg("BeginSamp", new LuaInterface.lua_CFunction(BeginSamp)),
                                new LuaInterface.LuaL_Reg("EndSamp", new LuaInterface.lua_CFunction(EndSamp)),
                                new LuaInterface.LuaL_Reg("LuaProfilerStart", new LuaInterface.lua_CFunction(LuaProfilerStart)),
                                new LuaInterface.LuaL_Reg("LuaProfilerStop", new LuaInterface.lua_CFunction(LuaProfilerStop)),

                                new LuaInterface.LuaL_Reg("DestroyGameUpdateBackgroundDialog", new LuaInterface.lua_CFunction(DestroyGameUpdateBackgroundDialog)),

                                new LuaInterface.LuaL_Reg("YYBCheckNeedUpdate", new LuaInterface.lua_CFunction(YYBCheckNeedUpdate)),
                                new LuaInterface.LuaL_Reg("YYBPopup", new LuaInterface.lua_CFunction(YYBPopup)),
                                new LuaInterface.LuaL_Reg("GenRandomSeed", new LuaInterface.lua_CFunction(GenRandomSeed)),

                                new LuaInterface.LuaL_Reg("GetDiskFreeSpace", new LuaInterface.lua_CFunction(GetDiskFreeSpace)),

                                new LuaInterface.LuaL_Reg("md5", new LuaInterface.lua_CFunction(md5)),

                                new LuaInterface.LuaL_Reg("Base64Encode", new LuaInterface.lua_CFunction(Base64Encode)),
                                new LuaInterface.LuaL_Reg("Base64Decode", new LuaInterface.lua_CFunction(Base64Decode)),

                                new LuaInterface.LuaL_Reg("gifConvertPng", new LuaInterface.lua_CFunction(gifConvertPng)),
                                new LuaInterface.LuaL_Reg("GetSpecialRegion" , new LuaInterface.lua_CFunction(GetSpecialRegion)),

                                new LuaInterface.LuaL_Reg("getTextureAssetCacheCount", new LuaInterface.lua_CFunction(getTextureAssetCacheCount)),
                                new LuaInterface.LuaL_Reg("downLoadUrl", new LuaInterface.lua_CFunction(downLoadUrl)),
                                new LuaInterface.LuaL_Reg("upLoadFile", new LuaInterface.lua_CFunction(upLoadFile)),
                                new LuaInterface.LuaL_Reg("httpPost", new LuaInterface.lua_CFunction(httpPost)),
                                new LuaInterface.LuaL_Reg("httpPostForm", new LuaInterface.lua_CFunction(httpPostForm)),
                                new LuaInterface.LuaL_Reg("LoadTexture", new LuaInterface.lua_CFunction(LoadTexture)),

                                //LuaManager debug
                                new LuaInterface.LuaL_Reg("RawGetPosition", new LuaInterface.lua_CFunction(RawGetPosition)),
                                new LuaInterface.LuaL_Reg("RawGetForward", new LuaInterface.lua_CFunction(RawGetForward)),
                                new LuaInterface.LuaL_Reg("PrintObjMapTypesInfo", new LuaInterface.lua_CFunction(PrintObjMapTypesInfo)),
                                new LuaInterface.LuaL_Reg("PrintObjTraceInfo", new LuaInterface.lua_CFunction(PrintObjTraceInfo)),
                                new LuaInterface.LuaL_Reg("GetObjMapCount", new LuaInterface.lua_CFunction(GetObjMapCount)),
                                new LuaInterface.LuaL_Reg("UIReleaseInactive", new LuaInterface.lua_CFunction(UIReleaseInactive)),
                                new LuaInterface.LuaL_Reg("UnbindUserData", new LuaInterface.lua_CFunction(UnbindUserData)),

                                new LuaInterface.LuaL_Reg("GetUsedHeap", new LuaInterface.lua_CFunction(GetUsedHeap)),
                                new LuaInterface.LuaL_Reg("FontRequestCharactersInTexture", new LuaInterface.lua_CFunction(FontRequestCharactersInTexture)),
                                new LuaInterface.LuaL_Reg("CheckSkillGfx", new LuaInterface.lua_CFunction(CheckSkillGfx)),

                                new LuaInterface.LuaL_Reg("PlayFullScreenMovie", new LuaInterface.lua_CFunction(PlayFullScreenMovie)),

                                new LuaInterface.LuaL_Reg("AdjustRaiseEvent", new LuaInterface.lua_CFunction(AdjustRaiseEvent)),

                                //协议录制
                                new LuaInterface.LuaL_Reg("RecordProtocolBegin", new LuaInterface.lua_CFunction(RecordProtocolBegin)),
                                new LuaInterface.LuaL_Reg("RecordProtocolEnd", new LuaInterface.lua_CFunction(RecordProtocolEnd)),
                                new LuaInterface.LuaL_Reg("RecordProtocolFlush", new LuaInterface.lua_CFunction(RecordProtocolFlush)),
                                new LuaInterface.LuaL_Reg("RecordProtocol", new LuaInterface.lua_CFunction(RecordProtocol)),

                                //协议回放
                                new LuaInterface.LuaL_Reg("ReplayProtocolBegin", new LuaInterface.lua_CFunction(ReplayProtocolBegin)),
                                new LuaInterface.LuaL_Reg("ReplayProtocolEnd", new LuaInterface.lua_CFunction(ReplayProtocolEnd)),
                                new LuaInterface.LuaL_Reg("OnReplayProtocolStart", new LuaInterface.lua_CFunction(OnReplayProtocolStart)),
                                new LuaInterface.LuaL_Reg("ReadProtocol", new LuaInterface.lua_CFunction(ReadProtocol)),
                                new LuaInterface.LuaL_Reg("ReportProtocolRecord", new LuaInterface.lua_CFunction(ReportProtocolRecord)),

                                new LuaInterface.LuaL_Reg( "ScreenShot", new LuaInterface.lua_CFunction(ScreenShot)),    

                                new LuaInterface.LuaL_Reg( "LuaCutImage", new LuaInterface.lua_CFunction(LuaCutImage)),      
                                new LuaInterface.LuaL_Reg( "SaveTex2D", new LuaInterface.lua_CFunction(SaveTex2D)),    

                                new LuaInterface.LuaL_Reg( "GetFileLastAccessTime", new LuaInterface.lua_CFunction(GetFileLastAccessTime)), 
                                new LuaInterface.LuaL_Reg( "SetFileLastAccessTime", new LuaInterface.lua_CFunction(SetFileLastAccessTime)), 
                                new LuaInterface.LuaL_Reg( "IsFileExist", new LuaInterface.lua_CFunction(IsFileExist)), 
                                new LuaInterface.LuaL_Reg("GetServerList", new LuaInterface.lua_CFunction(GetServerList)),
                                new LuaInterface.LuaL_Reg("RequestDirInfo", new LuaInterface.lua_CFunction(RequestDirInfo)),
                                new LuaInterface.LuaL_Reg("HasGotDirInfo", new LuaInterface.lua_CFunction(HasGotDirInfo)),
                                new LuaInterface.LuaL_Reg("GetDirVersion", new LuaInterface.lua_CFunction(GetDirVersion)),
                                new LuaInterface.LuaL_Reg("IsNoResourceUpdate", new LuaInterface.lua_CFunction(IsNoResourceUpdate)),
                                new LuaInterface.LuaL_Reg("GetLocalResourceVersion", new LuaInterface.lua_CFunction(GetLocalResourceVersion)),
                                new LuaInterface.LuaL_Reg("ReadFileAllContent", new LuaInterface.lua_CFunction(ReadFileAllContent)),
                                new LuaInterface.LuaL_Reg("GetFileInfoInRealPckFile", new LuaInterface.lua_CFunction(GetFileInfoInRealPckFile)),
                                new LuaInterface.LuaL_Reg("DeleteFile", new LuaInterface.lua_CFunction(DeleteFile)),
                                new LuaInterface.LuaL_Reg("HasDebugPath", new LuaInterface.lua_CFunction(HasDebugPath)),
                                new LuaInterface.LuaL_Reg("SetTerrainPixelError", new LuaInterface.lua_CFunction(SetTerrainPixelError)),
                                new LuaInterface.LuaL_Reg("IsiOSOfficial", new LuaInterface.lua_CFunction(IsiOSOfficial)),
                                new LuaInterface.LuaL_Reg("IsOfficialEvaluation", new LuaInterface.lua_CFunction(IsOfficialEvaluation)),
                                new LuaInterface.LuaL_Reg("GetBatteryRatio", new LuaInterface.lua_CFunction(GetBatteryRatio)),                                
                                new LuaInterface.LuaL_Reg("EnableAndroidKeyBoard", new LuaInterface.lua_CFunction(EnableAndroidKeyBoard)),
                                new LuaInterface.LuaL_Reg("CheckIsLinkBroken", new LuaInterface.lua_CFunction(CheckIsLinkBroken)),
                                new LuaInterface.LuaL_Reg("StopItween", new LuaInterface.lua_CFunction(StopItween)),
                                
                                new LuaInterface.LuaL_Reg("IsCurrentServerExp", new LuaInterface.lua_CFunction(IsCurrentServerExp)),
                                new LuaInterface.LuaL_Reg("SaveCurrentServerInfo", new LuaInterface.lua_CFunction(SaveCurrentServerInfo)),

                        };

        // Scripts reach every entry above as a field of GameUtil, for example
        // GameUtil.StopItween(go). This call must come after Lua_funcs is filled in.
        LuaInterface.LuaL_Reg.LuaL_SetFuncs(L, "GameUtil", Lua_funcs);
    }

    /// <summary>
    /// Static fields like this one are shared by every caller and every Lua state passed to these
    /// handlers. They hold whatever was last set, and start from the type defaults: false here.
    /// </summary>
    private static bool m_bDefaultSyncIO;
    private static bool m_bDefaultCreateImmediate;

    /// <summary>
    /// Starts at 0.0f, that is no delay, until a script changes it.
    /// </summary>
    private static float m_resDelay = 0.0f;
    private static bool m_resDelayOnCache = false;

    /// <summary>
    /// Null at startup. Nothing in this file creates it.
    /// </summary>
    private static MD5 m_md5 = null;
    
    /// <summary>
    /// Off by default, so no protocol statistics are kept until a script turns them on.
    /// </summary>
    private static bool m_bProtoStaticEnable = false;



    /// <summary>
    /// A value type, so copying it out of a list or dictionary gives a separate copy. Changing
    /// count on that copy leaves the stored entry as it was.
    /// </summary>
    private struct TypeNameCount
    {
        public String name;
        public int count;
    }

    /// <summary>
    /// Each member is a single bit, so values combine with bitwise OR and are tested with AND. For
    /// example MOVE | DIR is 0x02 | 0x04 = 0x06. A new flag has to take the next free bit, 0x80, or
    /// it will collide with an existing one.
    /// </summary>
    public enum PERFORM_FLAGS
    {
        /// <summary>
        /// The enum has no [Flags] attribute, so ToString on a combined value such as 0x06 prints
        /// the number rather than the member names.
        /// </summary>
        PERFORM_FLAGS_TARGET_LIST = 0x01,
        PERFORM_FLAGS_MOVE = 0x02,
        PERFORM_FLAGS_DIR = 0x04,
        PERFORM_FLAGS_PERSIST_MOVE = 0x08,
        PERFORM_FLAGS_DISPLAYE = 0x10,
        PERFORM_FLAGS_TIME_CHANGED = 0x20,
        PERFORM_FLAGS_1ST_PERFORM = 0x40,
    }

    /// <summary>
    /// Keyed by Int32. These dictionaries are static and not synchronized, so they should only be
    /// used from the thread that runs the Lua callbacks.
    /// </summary>
    static Dictionary<Int32, Int32> protocols = new Dictionary<Int32, Int32>();
    static Dictionary<Int32, double> proto_times = new Dictionary<Int32, double>();
    /// <summary>
    /// Declared static but not const or readonly, so any code in the class can reassign it at
    /// runtime.
    /// </summary>
    static Int32 CUR_CODE_VERSION = 8;
    /// <summary>
    /// Reused across calls instead of allocated per call. Any user has to clear it first, or
    /// entries from an earlier call will still be there.
    /// </summary>
    static Dictionary<string, Transform> s_child_transmap = new Dictionary<string, Transform>(); 
    static List<Transform> s_bone_list = new List<Transform>();
    /// <summary>
    /// There is a single static slot for each of the stream, writer and reader, so only one
    /// protocol file can be open at a time. All three are null until a file is opened.
    /// </summary>
    static FileStream proto_fs = null;
    static BinaryWriter proto_bw = null;
    static BinaryReader proto_br = null;
}
