/* Stand-in for the engine's native library AzureMobile: AutoMove's bit images and walk maps. */
#include <ctype.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>

/* The walk maps are PBM files under the asset root; a set pixel (1) is walkable, one pixel is one
   map unit, x the column and z the row. */
static const char *const s_names[2] = { "movable.pbm", "reachable.pbm" };

typedef struct { int w, h; unsigned char *px; } BitImage;

static BitImage s_maps[2];
static int s_loaded[2];

#define HIDDEN __attribute__((visibility("hidden")))
HIDDEN const char *azure_asset_root(void);
HIDDEN void azure_log(int type, const char *fmt, ...);

BitImage *exp_CreateBitImage(int nWidth, int nHeight)
{
    BitImage *img;
    if (nWidth <= 0 || nHeight <= 0)
        return NULL;
    img = malloc(sizeof *img);
    img->w = nWidth;
    img->h = nHeight;
    img->px = calloc((size_t)nWidth * nHeight, 1);
    return img;
}

void exp_SetBitImagePixel(BitImage *img, int u, int v, int bSet)
{
    if (u >= 0 && v >= 0 && u < img->w && v < img->h)
        img->px[(size_t)v * img->w + u] = bSet != 0;
}

/* Saves a plain PBM (P1), rows of at most 70 digits. */
int exp_SaveBitImage(BitImage *img, const char *str)
{
    FILE *f = fopen(str, "w");
    int x, y;
    if (!f)
        return 0;
    fprintf(f, "P1\n%d %d\n", img->w, img->h);
    for (y = 0; y < img->h; y++) {
        for (x = 0; x < img->w; x++) {
            fputc('0' + img->px[(size_t)y * img->w + x], f);
            if (x % 70 == 69 && x != img->w - 1)
                fputc('\n', f);
        }
        fputc('\n', f);
    }
    return fclose(f) == 0;
}

void exp_ReleaseBitImage(BitImage *img)
{
    free(img->px);
    free(img);
}

/* The next character that is neither white space nor in a # comment. */
static int next_char(FILE *f)
{
    int c;
    while ((c = fgetc(f)) != EOF && (isspace(c) || c == '#'))
        if (c == '#')
            while ((c = fgetc(f)) != EOF && c != '\n')
                ;
    return c;
}

static int next_int(FILE *f)
{
    int c = next_char(f), v = -1;
    for (; c >= '0' && c <= '9' && v < 100000; c = fgetc(f))
        v = (v < 0 ? 0 : v * 10) + c - '0';
    return v;
}

/* Reads a plain (P1) or raw (P4) PBM. */
static int load_pbm(const char *path, BitImage *img)
{
    FILE *f = fopen(path, "rb");
    int kind, x, y, c = 0, ok = 0;
    if (!f)
        return 0;
    kind = fgetc(f) == 'P' ? fgetc(f) : 0;
    img->w = next_int(f);
    img->h = next_int(f);
    if ((kind == '1' || kind == '4') && img->w > 0 && img->h > 0) {
        img->px = calloc((size_t)img->w * img->h, 1);
        for (y = 0, ok = 1; ok && y < img->h; y++)
            for (x = 0; ok && x < img->w; x++) {
                unsigned char *px = &img->px[(size_t)y * img->w + x];
                if (kind == '1') {
                    c = next_char(f);
                    ok = c == '0' || c == '1';
                    *px = c == '1';
                } else {
                    if (x % 8 == 0)
                        ok = (c = fgetc(f)) != EOF;
                    *px = c >> (7 - x % 8) & 1;
                }
            }
    }
    fclose(f);
    if (!ok) {
        free(img->px);
        img->px = NULL;
    }
    return ok;
}

HIDDEN void automove_reset_maps(void)
{
    int i;
    for (i = 0; i < 2; i++) {
        free(s_maps[i].px);
        s_maps[i].px = NULL;
        s_loaded[i] = 0;
    }
}

/* The chosen map, loaded from the asset root at its first query. */
static BitImage *get_map(int reachable)
{
    int i = reachable != 0;
    if (!s_loaded[i]) {
        char path[4096];
        s_loaded[i] = 1;
        snprintf(path, sizeof path, "%s/%s", azure_asset_root() ? azure_asset_root() : ".", s_names[i]);
        if (!load_pbm(path, &s_maps[i]))
            azure_log(0, "AutoMove: cannot load the walk map %s", path);
    }
    return s_maps[i].px ? &s_maps[i] : NULL;
}

static int pixel(int reachable, float x, float z)
{
    BitImage *m = get_map(reachable);
    return m && x >= 0 && z >= 0 && x < m->w && z < m->h && m->px[(size_t)z * m->w + (size_t)x];
}

static int map_size(int reachable, float *w, float *h)
{
    BitImage *m = get_map(reachable);
    if (!m)
        return 0;
    *w = (float)m->w;
    *h = (float)m->h;
    return 1;
}

int exp_GetPixel_Movable(float x, float z) { return pixel(0, x, z); }
int exp_GetMovableMapSize(float *w, float *h) { return map_size(0, w, h); }
int exp_GetPixel_Reachable(float x, float z) { return pixel(1, x, z); }
int exp_GetReachableMapSize(float *w, float *h) { return map_size(1, w, h); }
int exp_GetPixel_Block(int bRealReachable, float x, float z) { return !pixel(bRealReachable, x, z); }

/* Both points walkable, in the same or one of the eight cells around. */
int exp_CanWalkNeighbor(int bRealReachable, float sx, float sz, float ex, float ez)
{
    return pixel(bRealReachable, sx, sz) && pixel(bRealReachable, ex, ez)
        && fabsf(floorf(ex) - floorf(sx)) <= 1 && fabsf(floorf(ez) - floorf(sz)) <= 1;
}

/* Walks the line in steps of at most one unit on either axis, so no cell it crosses is skipped
   along its main axis; stops at the first point that is not walkable. */
int exp_CheckLinePointAvailable(int bRealReachable, float sx, float sz, float ex, float ez, float *stopX, float *stopZ)
{
    float dx = ex - sx, dz = ez - sz;
    int n = (int)ceilf(fmaxf(fabsf(dx), fabsf(dz))), i;
    *stopX = sx;
    *stopZ = sz;
    for (i = 0; i <= n; i++) {
        float t = n ? (float)i / n : 1, x = sx + dx * t, z = sz + dz * t;
        if (!pixel(bRealReachable, x, z))
            return 0;
        *stopX = x;
        *stopZ = z;
    }
    return 1;
}
