/* Stand-in for the engine's native library AzureMobile: AudioCode's voice codec (8-bit mu-law or 16-bit PCM) and denoiser. */
#include <math.h>
#include <stdint.h>
#include <string.h>

/* A compressed buffer: 'A' 'C', the mode, 0, the sample count (32-bit little-endian), the samples. */
enum { MODE_ULAW = 0, MODE_PCM16 = 1, HEADER = 8 };
#define DENOISE_LEVEL 0.01f

static unsigned bytes_per_sample(int mode)
{
    return mode == MODE_ULAW ? 1 : mode == MODE_PCM16 ? 2 : 0;
}

static uint8_t ulaw_encode(int pcm)
{
    int sign = pcm < 0 ? 0x80 : 0, mag = pcm < 0 ? -pcm : pcm, exponent = 7, mask;
    if (mag > 32635)
        mag = 32635;
    mag += 132;
    for (mask = 0x4000; !(mag & mask) && exponent > 0; mask >>= 1)
        exponent--;
    return (uint8_t)~(sign | exponent << 4 | ((mag >> (exponent + 3)) & 0x0F));
}

static int ulaw_decode(uint8_t u)
{
    int mag;
    u = ~u;
    mag = ((((u & 0x0F) << 3) + 132) << ((u >> 4) & 7)) - 132;
    return u & 0x80 ? -mag : mag;
}

unsigned AudioCode_CalcCompressSize(const void *pDataIn, unsigned inDataSize, int mode)
{
    unsigned bps = bytes_per_sample(mode);
    return bps ? HEADER + inDataSize * bps : 0;
}

/* The input holds inDataSize samples of sampleBytes each; compression starts offsetOfByte bytes in. */
static int compress(const uint8_t *in, unsigned sampleBytes, unsigned offsetOfByte, unsigned inDataSize,
                    uint8_t *out, unsigned *outSize, int mode)
{
    uint64_t total = (uint64_t)inDataSize * sampleBytes;
    unsigned bps = bytes_per_sample(mode), count, i;
    if (!bps || offsetOfByte > total)
        return 0;
    count = (unsigned)((total - offsetOfByte) / sampleBytes);
    if (*outSize < HEADER + (uint64_t)count * bps)
        return 0;
    out[0] = 'A'; out[1] = 'C'; out[2] = (uint8_t)mode; out[3] = 0;
    for (i = 0; i < 4; i++)
        out[4 + i] = (uint8_t)(count >> (8 * i));
    for (i = 0; i < count; i++) {
        const uint8_t *p = in + offsetOfByte + (size_t)i * sampleBytes;
        int s;
        if (sampleBytes == 4) {
            float f;
            memcpy(&f, p, 4);
            f *= 32768.f;
            s = f >= 32767.f ? 32767 : f <= -32768.f ? -32768 : (int)lrintf(f);
        } else {
            int16_t v;
            memcpy(&v, p, 2);
            s = v;
        }
        if (mode == MODE_ULAW) {
            out[HEADER + i] = ulaw_encode(s);
        } else {
            out[HEADER + 2 * i] = (uint8_t)s;
            out[HEADER + 2 * i + 1] = (uint8_t)(s >> 8);
        }
    }
    *outSize = HEADER + count * bps;
    return 1;
}

int AudioCode_Compress(const void *pDataIn, unsigned offsetOfByte, unsigned inDataSize, void *pBufferOut, unsigned *outSize, int mode)
{
    return compress(pDataIn, 4, offsetOfByte, inDataSize, pBufferOut, outSize, mode);
}

int AudioCode_Compress_PCM(const void *pDataIn, unsigned offsetOfByte, unsigned inDataSize, void *pBufferOut, unsigned *outSize, int mode)
{
    return compress(pDataIn, 2, offsetOfByte, inDataSize, pBufferOut, outSize, mode);
}

static int read_header(const uint8_t *in, unsigned inSize, unsigned *count, unsigned *bps)
{
    if (inSize < HEADER || in[0] != 'A' || in[1] != 'C' || in[3] != 0 || !(*bps = bytes_per_sample(in[2])))
        return 0;
    *count = in[4] | in[5] << 8 | in[6] << 16 | (unsigned)in[7] << 24;
    return 1;
}

unsigned AudioCode_CalcDecompressSize(const void *pDataIn, unsigned inDataSize)
{
    unsigned count, bps;
    return read_header(pDataIn, inDataSize, &count, &bps) ? count : 0;
}

int AudioCode_Decompress(const void *pDataIn, unsigned inSize, float *pBufferOut, unsigned *outSize)
{
    const uint8_t *in = pDataIn;
    unsigned count, bps, i;
    if (!read_header(in, inSize, &count, &bps) || inSize < HEADER + (uint64_t)count * bps || *outSize < count)
        return 0;
    for (i = 0; i < count; i++) {
        int s = bps == 1 ? ulaw_decode(in[HEADER + i]) : (int16_t)(in[HEADER + 2 * i] | in[HEADER + 2 * i + 1] << 8);
        pBufferOut[i] = s / 32768.f;
    }
    *outSize = count;
    return 1;
}

/* Silences each window of win samples whose level stays under DENOISE_LEVEL; freq is the rate
   the samples were taken at, which the sample-counted windows already stand for. */
void float_denoise(float *pDataIn, int len, int freq, int win)
{
    int start, end, i;
    if (win <= 0)
        return;
    for (start = 0; start < len; start += win) {
        end = len - start > win ? start + win : len;
        for (i = start; i < end && fabsf(pDataIn[i]) < DENOISE_LEVEL; i++)
            ;
        if (i == end)
            memset(pDataIn + start, 0, sizeof(float) * (end - start));
    }
}
