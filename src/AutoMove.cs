using System;
using System.Runtime.InteropServices;

public class AutoMove
{
#if UNITY_IPHONE && !UNITY_EDITOR
	private const string dll_name = "__Internal";
#else
	private const string dll_name = "AzureMobile";
#endif

    [DllImport(dll_name, EntryPoint = "exp_CreateBitImage")]
    public static extern IntPtr exp_CreateBitImage(int nWidth, int nHeight);
    [DllImport(dll_name, EntryPoint = "exp_SetBitImagePixel")]
    public static extern void exp_SetBitImagePixel(IntPtr pImage, int u, int v, bool bSet);
    [DllImport(dll_name, EntryPoint = "exp_SaveBitImage")]
    public static extern bool exp_SaveBitImage(IntPtr pImage, string str);
    [DllImport(dll_name, EntryPoint = "exp_ReleaseBitImage")]
    public static extern void exp_ReleaseBitImage(IntPtr pImage);

    [DllImport(dll_name, EntryPoint = "exp_GetPixel_Movable")]
    public static extern bool exp_GetPixel_Movable(float x, float z);
    [DllImport(dll_name, EntryPoint = "exp_GetMovableMapSize")]
    public static extern bool exp_GetMovableMapSize(ref float w, ref float h);

    [DllImport(dll_name, EntryPoint = "exp_GetPixel_Reachable")]
    public static extern bool exp_GetPixel_Reachable(float x, float z);
    [DllImport(dll_name, EntryPoint = "exp_GetReachableMapSize")]
    public static extern bool exp_GetReachableMapSize(ref float w, ref float h);

    [DllImport(dll_name, EntryPoint = "exp_GetPixel_Block")]
    public static extern bool exp_GetPixel_Block(bool bRealReachable, float x, float z);
    

    [DllImport(dll_name, EntryPoint = "exp_CanWalkNeighbor")]
    public static extern bool exp_CanWalkNeighbor(bool bRealReachable, float sx, float sz, float ex, float ez);

    [DllImport(dll_name, EntryPoint = "exp_CheckLinePointAvailable")]
    public static extern bool exp_CheckLinePointAvailable(bool bRealReachable, float sx, float sz, float ex, float ez, ref float stopX, ref float stopZ);
}
