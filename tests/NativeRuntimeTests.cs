/*
 * Checks the native runtime and its helpers. ANativeRuntime.Init logs the asset root, AudioCode's
 * round trips keep their samples and bad input is rejected, and AutoMove answers walkable-map
 * queries on a small bitmap saved to a temporary folder that Init is then pointed at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class NativeRuntimeTests
{
    /// <summary>
    /// Points Application.dataPath at the given folder for the call and collects every log line,
    /// restoring the shipped path in finally even if Init throws.
    /// </summary>
    static List<string> Init(string dataPath)
    {
        List<string> log = new List<string>();
        Application.LogCallback cb = (text, stack, type) => log.Add(text);
        string shipped = Application.dataPath;
        Application.dataPath = dataPath;
        Application.logMessageReceived += cb;
        try { ANativeRuntime.Init(); }
        finally { Application.logMessageReceived -= cb; Application.dataPath = shipped; }
        return log;
    }

    [Fact]
    public void InitLogsNonAsciiDataPathIntactThroughConverters()
    {
        string path = Path.Combine(Path.GetTempPath(), "数据 Données");
        Assert.Contains("asset root: " + path, Init(path));
    }

    static float[] Tone(int n)
    {
        float[] s = new float[n];
        // Produces a 440 Hz sine at amplitude 0.5 and 8000 samples per second, then 160 samples
        // alternating ±0.001; Tone(960) gives 800 tone samples and a quiet tail.
        for (int i = 0; i < n; i++)
            s[i] = i < n - 160 ? 0.5f * MathF.Sin(i * 2 * MathF.PI * 440 / 8000) : (i % 2 == 0 ? 0.001f : -0.001f);
        return s;
    }

    [Fact]
    public void AudioRoundTripKeepsToneWithinMuLawErrorAndSilencesQuietWindow()
    {
        float[] tone = Tone(960);
        byte[] packed = AudioCode.Compress(tone, 0, 0);
        // The packed form is an 8-byte header plus one byte per sample, and the quiet tail decodes
        // to exact zeros.
        Assert.Equal(8 + tone.Length, packed.Length);
        uint size = 0;
        float[] back = AudioCode.Decompress(packed, ref size);
        Assert.Equal((uint)tone.Length, size);
        for (int i = 0; i < 800; i++)
            Assert.InRange(back[i] - tone[i], -1f / 64, 1f / 64);
        for (int i = 800; i < 960; i++)
            Assert.Equal(0f, back[i]);

        // 16-bit PCM in, PCM mode: exact, and compression starts offsetOfByte bytes in.
        short[] pcm = { 1, -2, 300, -32768, 32767 };
        GCHandle h = GCHandle.Alloc(pcm, GCHandleType.Pinned);
        packed = AudioCode.Compress_PCM(h.AddrOfPinnedObject(), 2, (uint)pcm.Length, 1);
        h.Free();
        Assert.Equal(8 + 2 * pcm.Length, packed.Length);
        back = AudioCode.Decompress(packed, ref size);
        // Skipping 2 bytes drops the first sample, so the four that follow come back exactly, each
        // scaled by 1/32768.
        Assert.Equal(new float[] { -2, 300, -32768, 32767 }, Array.ConvertAll(back, f => f * 32768));
    }

    [Fact]
    public void DecompressFailsOnTruncatedOrBadBuffer()
    {
        byte[] packed = AudioCode.Compress(Tone(400), 0, 0);
        uint size = 0;
        // Dropping the last byte, changing a header byte, or passing 7 as Compress's last argument
        // each gives null.
        Assert.Null(AudioCode.Decompress(packed[..^1], ref size));
        packed[2] = 7;
        Assert.Null(AudioCode.Decompress(packed, ref size));
        Assert.Null(AudioCode.Compress(Tone(400), 0, 7));
    }

    [Fact]
    public void WalkMapLineStopsAtWallAndOutsideIsNotWalkable()
    {
        // 6 x 3 map, all walkable but a wall at x = 3 on rows 1 and 2.
        string dir = Directory.CreateTempSubdirectory().FullName;
        IntPtr img = AutoMove.exp_CreateBitImage(6, 3);
        for (int z = 0; z < 3; z++)
            for (int x = 0; x < 6; x++)
                AutoMove.exp_SetBitImagePixel(img, x, z, x != 3 || z == 0);
        Assert.True(AutoMove.exp_SaveBitImage(img, Path.Combine(dir, "movable.pbm")));
        AutoMove.exp_ReleaseBitImage(img);
        Init(dir);

        float w = 0, h = 0, sx = 0, sz = 0;
        Assert.True(AutoMove.exp_GetMovableMapSize(ref w, ref h));
        Assert.Equal((6f, 3f), (w, h));
        Assert.False(AutoMove.exp_CheckLinePointAvailable(false, 0.5f, 1.5f, 5.5f, 1.5f, ref sx, ref sz));
        // On row 1 the line from x = 0.5 meets the wall cell at x = 3 and stops at 2.5, the centre
        // of the last open cell.
        Assert.Equal((2.5f, 1.5f), (sx, sz));
        Assert.True(AutoMove.exp_CheckLinePointAvailable(false, 0.5f, 0.5f, 5.5f, 0.5f, ref sx, ref sz));
        Assert.Equal((5.5f, 0.5f), (sx, sz));
        // A diagonal step into the open cell (3, 0) is allowed and a step into the wall cell (3,
        // 1) is not; cells two apart are not neighbours, though both are open.
        Assert.True(AutoMove.exp_CanWalkNeighbor(false, 2.5f, 1.5f, 3.5f, 0.5f));
        Assert.False(AutoMove.exp_CanWalkNeighbor(false, 2.5f, 1.5f, 3.5f, 1.5f));
        Assert.False(AutoMove.exp_CanWalkNeighbor(false, 0.5f, 0.5f, 2.5f, 0.5f));

        // Points outside the map count as not movable and as blocked, while the open cell (0, 2)
        // is not blocked.
        Assert.False(AutoMove.exp_GetPixel_Movable(-0.5f, 0.5f));
        Assert.False(AutoMove.exp_GetPixel_Movable(6.5f, 0.5f));
        Assert.True(AutoMove.exp_GetPixel_Block(false, 0.5f, 3.5f));
        Assert.False(AutoMove.exp_GetPixel_Block(false, 0.5f, 2.5f));
        // No reachable map was saved in the folder, so its size is not found.
        Assert.False(AutoMove.exp_GetReachableMapSize(ref w, ref h));
        Directory.Delete(dir, true);
    }
}
