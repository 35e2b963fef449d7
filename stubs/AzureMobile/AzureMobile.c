/* Stand-in for the engine's native library AzureMobile: the runtime entry points that ANativeRuntime imports. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { LOG_ERROR = 0, LOG_LOG = 3 };    /* the engine's LogType values */

typedef void (*unity_log_t)(int logType, const char *log);
typedef void (*unity_exception_t)(const char *log);
typedef int (*converter_t)(int codePage, const void *inStr, int inLen, void *outBuffer, int outSize);
typedef void (*lua_throw_t)(void);
typedef void (*lua_try_catch_t)(void *L, void *f, void *ud, void *lj);
typedef void (*Pfunc)(void *L, void *ud);

/* Lua 5.1's jump record when Lua is built with try/catch: luai_jmpbuf is then a dummy int. */
struct lua_longjmp { struct lua_longjmp *previous; int b; volatile int status; };

static unity_log_t s_log;
static unity_exception_t s_exception;
static converter_t s_mbstowcs, s_wcstombs;
static lua_throw_t s_throw;
static lua_try_catch_t s_try_catch;
static char *s_root;            /* the asset root, after its round trip through the converters */
static int s_root_checked;
static int s_debugbuild;
static void *s_L;
static int s_frame = -1;

#define HIDDEN __attribute__((visibility("hidden")))
HIDDEN void automove_reset_maps(void);

HIDDEN void azure_log(int type, const char *fmt, ...)
{
    char buf[4096];
    va_list ap;
    if (!s_log)
        return;
    va_start(ap, fmt);
    vsnprintf(buf, sizeof buf, fmt, ap);
    va_end(ap);
    s_log(type, buf);
}

HIDDEN const char *azure_asset_root(void)
{
    return s_root;
}

/* Once the log and both converters are there, turns the root to UTF-16 through the mbstowcs
   converter and back through the wcstombs one, as wide file calls need, and reports it. */
static void check_root(void)
{
    uint16_t wide[4096];
    char back[sizeof wide / 2 * 3 + 1];
    int wlen, blen;
    if (!s_root || s_root_checked || !s_log || !s_mbstowcs || !s_wcstombs)
        return;
    s_root_checked = 1;
    wlen = s_mbstowcs(936, s_root, (int)strlen(s_root), wide, sizeof wide / 2);
    blen = wlen < 0 ? -1 : s_wcstombs(936, wide, wlen, back, sizeof back - 1);
    if (blen < 0) {
        if (s_exception)
            s_exception("setupAssetFILEWrapper: the asset root does not fit the converters' buffers");
        return;
    }
    back[blen] = 0;
    free(s_root);
    s_root = strdup(back);
    azure_log(LOG_LOG, "asset root: %s", s_root);
}

void setupAssetFILEWrapper(const char *szPath)
{
    free(s_root);
    s_root = strdup(szPath);
    s_root_checked = 0;
    automove_reset_maps();
    check_root();
}

void exp_init_UnityLog(unity_log_t func) { s_log = func; check_root(); }
void exp_init_UnityException(unity_exception_t func) { s_exception = func; }
void exp_init_mbstowcs_converter(converter_t func) { s_mbstowcs = func; check_root(); }
void exp_init_wcstombs_converter(converter_t func) { s_wcstombs = func; check_root(); }

void exp_set_is_debugbuild(int isDebugBuild)
{
    s_debugbuild = isDebugBuild != 0;
    azure_log(LOG_LOG, "native runtime: debug build %s", s_debugbuild ? "on" : "off");
}

void exp_setup_luastate(void *L)
{
    s_L = L;
    s_frame = -1;
    azure_log(LOG_LOG, "native runtime: lua state %p set up", L);
}

void exp_clear_luastate(void)
{
    azure_log(LOG_LOG, "native runtime: lua state %p cleared after frame %d", s_L, s_frame);
    s_L = NULL;
}

/* Reports the first frame profiled for each Lua state only: a line a frame would drown the log. */
void exp_lua_profiler_update(int framecount)
{
    if (s_frame < 0)
        azure_log(LOG_LOG, "native runtime: lua profiler on state %p from frame %d", s_L, framecount);
    s_frame = framecount;
}

int exp_is_use_luajit(void) { return 0; }

void RegisterCSharpThrowFunc(lua_throw_t func) { s_throw = func; }
void RegisterCSharpTryCatchFunc(lua_try_catch_t func) { s_try_catch = func; }

void exp_LuaTry(void *L, Pfunc f, void *ud)
{
    f(L, ud);
}

/* As Lua's own catch does: a jump that no error code was set on ends in error -1. */
void exp_OnTryCatch(struct lua_longjmp *lj)
{
    if (lj->status == 0)
        lj->status = -1;
}
