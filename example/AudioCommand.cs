/*
 * Reads a 16-bit mono PCM WAV, finds its rate and data chunk, compresses the pinned samples with
 * AudioCode.Compress_PCM, decompresses them again and writes the float result as a 16-bit WAV at
 * the same rate; returns 2 on bad usage and 1 on an unsupported file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>audio IN.wav OUT.wav: a 16-bit mono WAV through the voice codec (mu-law) and back, denoised.</summary>
static class AudioCommand
{
    public static int Run(List<string> args)
    {
        if (args.Count != 3)
        {
            Console.Error.WriteLine("usage: audio IN.wav OUT.wav");
            return 2;
        }
        byte[] wav = File.ReadAllBytes(args[1]);
        int rate = 0, dataStart = -1, dataLen = 0;
        // Chunks follow the 12-byte RIFF header; each step skips the 8-byte chunk header, the
        // chunk size and a pad byte for odd sizes, so a 5-byte chunk at 12 moves p to 26.
        for (int p = 12; p + 8 <= wav.Length; p += 8 + BitConverter.ToInt32(wav, p + 4) + (BitConverter.ToInt32(wav, p + 4) & 1))
        {
            string id = System.Text.Encoding.ASCII.GetString(wav, p, 4);
            // A fmt chunk that is not PCM (tag 1), mono and 16-bit stops the walk with rate still
            // 0, which the check below reports.
            if (id == "fmt " && (BitConverter.ToInt16(wav, p + 8) != 1 || BitConverter.ToInt16(wav, p + 10) != 1 || BitConverter.ToInt16(wav, p + 22) != 16))
                break;
            if (id == "fmt ")
                rate = BitConverter.ToInt32(wav, p + 12);
            if (id == "data")
            {
                dataStart = p + 8;
                // Clamped to the bytes actually present and rounded down to even, so only whole
                // 2-byte samples are passed on.
                dataLen = Math.Min(BitConverter.ToInt32(wav, p + 4), wav.Length - dataStart) & ~1;
                break;
            }
        }
        if (System.Text.Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || rate == 0 || dataStart < 0)
        {
            Console.Error.WriteLine(args[1] + ": not a 16-bit mono PCM WAV");
            return 1;
        }

        // The codec reads the samples straight out of the file's data chunk.
        GCHandle h = GCHandle.Alloc(wav, GCHandleType.Pinned);
        byte[] packed = AudioCode.Compress_PCM(h.AddrOfPinnedObject() + dataStart, 0, (uint)(dataLen / 2), 0);
        h.Free();
        Console.WriteLine("{0}: {1} samples at {2} Hz, {3} bytes compressed to {4}", args[1], dataLen / 2, rate, dataLen, packed.Length);

        uint count = 0;
        float[] samples = AudioCode.Decompress(packed, ref count);
        using (BinaryWriter w = new BinaryWriter(File.Create(args[2])))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + 2 * samples.Length); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(2 * rate); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(2 * samples.Length);
            foreach (float s in samples)
                w.Write((short)Math.Clamp(MathF.Round(s * 32768), -32768, 32767));
        }
        Console.WriteLine("{0}: {1} samples decompressed and denoised", args[2], count);
        return 0;
    }
}
