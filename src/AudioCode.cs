using UnityEngine;
using System.Runtime.InteropServices;

public static class AudioCode
{
    const string IMPORT_NAME =
#if UNITY_IPHONE && !UNITY_EDITOR
              "__Internal"
#else
              "AzureMobile"
#endif
    ;

    [DllImport (IMPORT_NAME, EntryPoint = "AudioCode_CalcCompressSize")]
    private static extern uint AudioCode_CalcCompressSize(System.IntPtr pDataIn, uint inDataSize, int mode);

    [DllImport(IMPORT_NAME, EntryPoint = "AudioCode_Compress")]
    private static extern bool AudioCode_Compress(System.IntPtr pDataIn,  uint offsetOfByte, uint inDataSize, System.IntPtr pBufferOut,  ref uint outSize, int mode);

    [DllImport(IMPORT_NAME, EntryPoint = "AudioCode_Compress_PCM")]
    private static extern bool AudioCode_Compress_PCM(System.IntPtr pDataIn, uint offsetOfByte, uint inDataSize, System.IntPtr pBufferOut, ref uint outSize, int mode);

    [DllImport (IMPORT_NAME, EntryPoint = "AudioCode_CalcDecompressSize")]
    private static extern uint AudioCode_CalcDecompressSize (System.IntPtr pDataIn, uint inDataSize);

    [DllImport(IMPORT_NAME, EntryPoint = "AudioCode_Decompress")]
    private static extern bool AudioCode_Decompress(System.IntPtr pDataIn,  uint inSize, System.IntPtr pBufferOut, ref uint outSize);

    [DllImport (IMPORT_NAME, EntryPoint = "float_denoise")]
    private static extern void float_denoise(System.IntPtr pDataIn,  int len, int freq, int win);

    /// <summary>
    /// 压缩
    /// </summary>
    public static byte[] Compress(float[] samples, uint offsetOfByte, int mode)
    {
        GCHandle handle = GCHandle.Alloc(samples, GCHandleType.Pinned);
        uint resultSize = AudioCode_CalcCompressSize(handle.AddrOfPinnedObject(), (uint)samples.Length, mode);
        var result = new byte[resultSize];
        GCHandle resultHandle = GCHandle.Alloc(result, GCHandleType.Pinned);
        uint realSize = (uint)result.Length;
        var state = AudioCode_Compress(handle.AddrOfPinnedObject(), offsetOfByte, (uint)samples.Length, resultHandle.AddrOfPinnedObject(), ref realSize, mode);
        handle.Free();
        resultHandle.Free();
        if (state == false)
               return null;
        return result;
    }

    /// <summary>
    /// 压缩
    /// </summary>
    public static byte[] Compress_PCM(System.IntPtr samples, uint offsetOfByte, uint samplesCount, int mode)
    {
        uint resultSize = AudioCode_CalcCompressSize(samples, samplesCount, mode);
        byte[] result = new byte[resultSize];
        GCHandle resultHandle = GCHandle.Alloc(result, GCHandleType.Pinned);
        uint realSize = (uint)result.Length;
        var state = AudioCode_Compress_PCM(samples, offsetOfByte, samplesCount, resultHandle.AddrOfPinnedObject(), ref realSize, mode);
        resultHandle.Free();
        if (state == false)
            return null;
        return result;
    }

    /// <summary>
    /// 解压缩
    /// </summary>
    public static float[] Decompress(byte[] compressedData, ref uint decodeSize)
    {
        //获取压缩数据的句柄（防止托管对象内存移动）
        GCHandle handle = GCHandle.Alloc(compressedData, GCHandleType.Pinned);
        //解压的文件大小
        decodeSize = AudioCode_CalcDecompressSize(handle.AddrOfPinnedObject(), (uint)compressedData.Length);
        float[] result = new float[decodeSize];
        GCHandle resultHandle = GCHandle.Alloc(result, GCHandleType.Pinned);
        uint realSize = decodeSize;
        var state = AudioCode_Decompress(handle.AddrOfPinnedObject(), (uint)compressedData.Length, resultHandle.AddrOfPinnedObject(), ref realSize);
        handle.Free();
        resultHandle.Free();
        if (state == false)
            return null;
        float_denoise(result, 8000, 160);  // 去抖动, use default value for audio (8k/160)
        return result;
    }

    public static void float_denoise(float[] samples, int freq, int win)
    {
        GCHandle handle = GCHandle.Alloc(samples, GCHandleType.Pinned);
        float_denoise(handle.AddrOfPinnedObject(), samples.Length, freq, win);
        handle.Free();
    }
}
