/*
 * Connects the AzureMobile native library to Unity logging, .NET text encodings and the Lua
 * runtime. Init passes the app data path to the native file wrapper. It then hands native code
 * managed callbacks for logging, multibyte and wide-character conversion, Lua throw and Lua
 * try-catch. Each delegate is stored in a static list so the garbage collector does not reclaim it
 * while native code still holds its pointer. For protected Lua calls, native code calls
 * TryCatchForLua, which runs the call through exp_LuaTry and turns a managed exception into a Lua
 * error.
 */
using UnityEngine;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using LuaInterface;

public static class ANativeRuntime
{
    private const string IMPORT_NAME = "AzureMobile";

    [DllImport(IMPORT_NAME, EntryPoint = "setupAssetFILEWrapper")]
    static private extern void setupAssetFILEWrapper([MarshalAs(UnmanagedType.LPArray)] byte[] szPath);

    [DllImport(IMPORT_NAME, EntryPoint = "exp_init_UnityLog")]
    public static extern void exp_init_UnityLog(Delegate_UnityLog func);
    [DllImport(IMPORT_NAME, EntryPoint = "exp_init_UnityException")]
    public static extern void exp_init_UnityException(Delegate_UnityException func);
    [DllImport(IMPORT_NAME, EntryPoint = "exp_init_mbstowcs_converter")]
    public static extern void exp_init_mbstowcs_converter(Delegate_mbstowcs_converter func);
    [DllImport(IMPORT_NAME, EntryPoint = "exp_init_wcstombs_converter")]
    public static extern void exp_init_wcstombs_converter(Delegate_wcstombs_converter func);


    [DllImport(IMPORT_NAME, EntryPoint = "exp_set_is_debugbuild")]
    public static extern void exp_set_is_debugbuild(bool isDebugBuild);

    [DllImport(IMPORT_NAME, EntryPoint = "exp_lua_profiler_update")]
    public static extern void exp_lua_profiler_update(int framecount);

	[DllImport(IMPORT_NAME, EntryPoint = "exp_setup_luastate")]
	public static extern void exp_setup_luastate(IntPtr L);

	[DllImport(IMPORT_NAME, EntryPoint = "exp_clear_luastate")]
	public static extern void exp_clear_luastate();

	// lua try-catch support

	#region lua try-catch support
	/////////////////////
	public delegate void Delegate_UnityLog(LogType logType, string log);
	public delegate void Delegate_UnityException(string log);
	public delegate int Delegate_mbstowcs_converter(int codePage, IntPtr inStr, int inLen, IntPtr outBuffer, int outSize);
	public delegate int Delegate_wcstombs_converter(int codePage, IntPtr inStr, int inLen, IntPtr outBuffer, int outSize);

	private delegate void Delegate_lua_throw_func_t();
	private delegate void Delegate_lua_try_catch_func_t(IntPtr L, IntPtr f, IntPtr ud, IntPtr lj);

	[DllImport(IMPORT_NAME, EntryPoint = "RegisterCSharpThrowFunc")]
	private static extern void RegisterCSharpThrowFunc(Delegate_lua_throw_func_t func);

	[DllImport(IMPORT_NAME, EntryPoint = "exp_OnTryCatch")]
	private static extern void exp_OnTryCatch(IntPtr lj);

	[DllImport(IMPORT_NAME, EntryPoint = "exp_LuaTry")]
	private static extern void exp_LuaTry(IntPtr L, IntPtr f, IntPtr ud);

	[DllImport(IMPORT_NAME, EntryPoint = "RegisterCSharpTryCatchFunc")]
	private static extern void RegisterCSharpTryCatchFunc(Delegate_lua_try_catch_func_t func);

	[DllImport(IMPORT_NAME, EntryPoint = "exp_is_use_luajit")]
	public static extern bool exp_is_use_luajit();

	// avoid GC these instance
	static List<System.Object> m_refHolder = new List<object>();
	/// <summary>
	/// Returns its argument so a new delegate can be kept alive and registered in one expression;
	/// the list is never cleared, so every registered delegate lives as long as the process.
	/// </summary>
	static T addRef<T>(T obj)
	{
		m_refHolder.Add(obj);
		return obj;
	}
	//////////////////
	#endregion

    public static void Init()
    {
        setupAssetFILEWrapper(UnityEngine.Application.dataPath);
        InitEncodingConvertor();

		RegisterCSharpThrowFunc(addRef(new Delegate_lua_throw_func_t(ThrowForLua)));
		RegisterCSharpTryCatchFunc(addRef(new Delegate_lua_try_catch_func_t(TryCatchForLua)));
    }

    /// <summary>
    /// Converts the path to a byte array with AFileWrapper.StringToAnsi before passing it to the
    /// native import that takes an LPArray.
    /// </summary>
    private static void setupAssetFILEWrapper(string strPath)
    {
        byte[] utfStrPath = AFileWrapper.StringToAnsi(strPath);
        setupAssetFILEWrapper(utfStrPath);
    }

    private static void InitEncodingConvertor()
    {
        exp_init_UnityLog(addRef(new Delegate_UnityLog(UnityLog)));
        exp_init_UnityException(addRef(new Delegate_UnityException(UnityException)));
        exp_init_mbstowcs_converter(addRef(new Delegate_mbstowcs_converter(MbsToWcsConverter)));
        exp_init_wcstombs_converter(addRef(new Delegate_wcstombs_converter(WcsToMbsConverter)));
    }

	[MonoPInvokeCallback(typeof(Delegate_wcstombs_converter))]
	private static int WcsToMbsConverter(int codePage, IntPtr inStr, int inLen, IntPtr outBuffer, int outSize)
	{
		// inLen counts UTF-16 characters, not bytes.
		Char[] chars = new Char[inLen];
		Marshal.Copy(inStr, chars, 0, chars.Length);

		System.Text.Encoding encoding;
		// Code page 936 is handled as UTF-8 instead of being looked up; any other value goes to
		// Encoding.GetEncoding.
		if (codePage == 936)
		{
			encoding = System.Text.Encoding.UTF8;
		}
		else
		{
			encoding = System.Text.Encoding.GetEncoding(codePage);
		}

		// A null buffer is a size query: for "abc" in UTF-8 the method returns 3 and writes
		// nothing, so the caller can allocate before making a second call.
		if (outBuffer == IntPtr.Zero)
		{
			return encoding.GetByteCount(chars);
		}

		Byte[] bytes = encoding.GetBytes(chars);
		// outSize is in bytes; if the output does not fit, -1 is returned and the buffer is left
		// untouched.
		if (bytes.Length > outSize)
		{
			return -1;
		}

		Marshal.Copy(bytes, 0, outBuffer, bytes.Length);
		return bytes.Length;
	}

	[MonoPInvokeCallback(typeof(Delegate_mbstowcs_converter))]
	private static int MbsToWcsConverter(int codePage, IntPtr inStr, int inLen, IntPtr outBuffer, int outSize)
	{
		// Here inLen counts bytes, and on the output side outSize counts characters.
		Byte[] bytes = new Byte[inLen];
		Marshal.Copy(inStr, bytes, 0, bytes.Length);

		System.Text.Encoding encoding;
		if (codePage == 936)
		{
			encoding = System.Text.Encoding.UTF8;
		}
		else
		{
			encoding = System.Text.Encoding.GetEncoding(codePage);
		}

		if (outBuffer == IntPtr.Zero)
		{
			// Same two-call protocol as WcsToMbsConverter: a null buffer returns only the
			// character count.
			return encoding.GetCharCount(bytes);
		}

		Char[] chars = encoding.GetChars(bytes);
		if (chars.Length > outSize)
		{
			return -1;
		}

		Marshal.Copy(chars, 0, outBuffer, chars.Length);


		return chars.Length;
	}

	[MonoPInvokeCallback(typeof(Delegate_UnityLog))]
	private static void UnityLog(LogType logType, string log)
	{
		// A null message is replaced with a fixed text before it reaches Debug.
		if (log == null)
			log = "<log is null>";
		// Assert and Exception are both logged as errors; any value outside these cases logs
		// nothing.
		switch (logType)
		{
			case LogType.Assert:
				UnityEngine.Debug.LogError(log);
				break;
			case LogType.Exception:
				UnityEngine.Debug.LogError(log);
				break;
			case LogType.Warning:
				UnityEngine.Debug.LogWarning(log);
				break;
			case LogType.Error:
				UnityEngine.Debug.LogError(log);
				break;
			case LogType.Log:
				UnityEngine.Debug.Log(log);
				break;
		}
	}

	[MonoPInvokeCallback(typeof(Delegate_UnityException))]
	private static void UnityException(string log)
	{
		UnityEngine.Debug.LogError(log);
	}

	// for lua try-catch support
	static string lua_errMsg = null;
	[MonoPInvokeCallback(typeof(Delegate_lua_throw_func_t))]
	static void ThrowForLua()
	{
		// Raises a marker exception type that TryCatchForLua catches separately from all other
		// exceptions.
		throw new NavtiveLuaException("Native Lua Throw");
	}

	[MonoPInvokeCallback(typeof(Delegate_lua_try_catch_func_t))]
	static void TryCatchForLua(IntPtr L, IntPtr f, IntPtr ud, IntPtr lj)
	{
		// A marker exception means the throw came from the native side, so control is just handed
		// back through exp_OnTryCatch; any other exception is turned into a Lua error below.
		try
		{
			exp_LuaTry(L, f, ud);
			return;
		}
		catch (NavtiveLuaException)
		{
			// native lua throw already, ignore
			exp_OnTryCatch(lj);
			return;
		}
		catch (System.Exception e)
		{
			// Saved so the text can be pushed onto the Lua stack after leaving the catch block.
			lua_errMsg = e.ToString();
		}
		// Raising the Lua error can come back as the marker exception or as another exception;
		// both are handed back through exp_OnTryCatch, and an exception of another type is also
		// logged.
		try
		{
			LuaDLL.lua_pushstring(L, lua_errMsg);
			LuaDLL.lua_error(L);
		}
		catch (NavtiveLuaException)
		{
			exp_OnTryCatch(lj);
		}
		catch (System.Exception e1)
		{
			exp_OnTryCatch(lj);
			UnityEngine.Debug.LogError("TryCatchForLua, unknown exception occurred: " + e1.ToString());
		}
	}
};
