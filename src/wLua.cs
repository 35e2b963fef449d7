/// <summary>The game's Lua state.</summary>
public static class wLua
{
    public static LuaInterface.LuaState L;
}
