using System.IO;
using UnityEngine;
using LuaInterface;

/// <summary>
/// Starts the game: the native runtime, the Lua state with GameUtil and the generated bindings,
/// then the entry script that the scene gives this component; each frame it drives the native
/// profiler and the resource loader.
/// </summary>
public class EntryPoint : MonoBehaviour
{
    public static EntryPoint Instance;

    /// <summary>Path of the game's entry Lua script, set as a scene sets a component's field.</summary>
    public string entryScript;

    void Awake()
    {
        Instance = this;
        ANativeRuntime.Init();
        ANativeRuntime.exp_set_is_debugbuild(UnityDebugHelper.DebugBuildFlag);
        wLua.L = new LuaState();
        ANativeRuntime.exp_setup_luastate(wLua.L.L);
        GameLuaInterface.Register(wLua.L.L);
        wLua.L.RegisterCSFuncs();
        wLua.L.Preload();
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(entryScript))
        {
            wLua.L.DoString(File.ReadAllText(entryScript), "@" + entryScript, true);
        }
    }

    void Update()
    {
        ANativeRuntime.exp_lua_profiler_update(Time.frameCount);
        AssetUtility.ResourceLoader.Update();
    }

    void OnDestroy()
    {
        wLua.L.ClearCSFuncs();
        ANativeRuntime.exp_clear_luastate();
        wLua.L.Close();
        wLua.L = null;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void PlayFullScreenMovie(string url, bool play_fwd)
    {
        Handheld.PlayFullScreenMovie(url, Color.black, play_fwd ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden);
    }
}
