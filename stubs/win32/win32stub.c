/*
 * win32stub.c - a plain stand-in for the Windows DLLs (kernel32, shell32, user32) that CommonUtil
 * calls through P/Invoke, so that code runs under Mono on Linux. This is NOT Windows: it holds only
 * the entry points the code calls, each giving the plain answer described beside it.
 * CommonUtil.dll.config maps the DLL names to this library with <dllmap>.
 * Strings arrive as UTF-8 (Mono marshals CharSet.Ansi/Auto that way here); GetLastError values are
 * left in errno, which is what Mono reports for SetLastError = true.
 * An HICON is a libgdiplus image (GpImage*): Mono's Icon.FromHandle clones it, DestroyIcon frees it.
 */
#include <ctype.h>
#include <errno.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

/* ---- libgdiplus (no headers installed: the few calls used, declared here) ---- */
typedef void GpImage;
typedef struct { uint32_t GdiplusVersion; void *DebugEventCallback; int SuppressBackgroundThread; int SuppressExternalCodecs; } GdiplusStartupInput;
extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipLoadImageFromFile(const uint16_t *filename, GpImage **image);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, GpImage **bitmap);
extern int GdipGetImageWidth(GpImage *image, unsigned *width);
extern int GdipGetImageHeight(GpImage *image, unsigned *height);
extern int GdipGetImageThumbnail(GpImage *image, unsigned width, unsigned height, GpImage **thumb, void *callback, void *data);
extern int GdipDisposeImage(GpImage *image);
#define PixelFormat32bppARGB 0x26200A

/* ---- INI files (kernel32 profile strings) ---- */

static char *read_all(const char *path, size_t *len)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    char *buf = NULL;
    long n;
    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 && (buf = malloc(n + 1)))
    {
        *len = fread(buf, 1, n, f);
        buf[*len] = 0;
    }
    fclose(f);
    return buf;
}

static void trim(const char **s, const char **e)
{
    while (*s < *e && (**s == ' ' || **s == '\t')) (*s)++;
    while (*e > *s && ((*e)[-1] == ' ' || (*e)[-1] == '\t' || (*e)[-1] == '\r')) (*e)--;
}

static int same(const char *s, const char *e, const char *name)
{
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Finds key in section (names compared case-insensitively, first match wins). line, line_end: the
 * key's whole line (or -1); val, vlen: its trimmed value, quotes dropped; sec_end: where a new key of
 * the section goes (after its last non-blank line; -1 when the section is absent). */
static void ini_find(const char *buf, size_t len, const char *sec, const char *key,
                     long *line, long *line_end, const char **val, size_t *vlen, long *sec_end)
{
    size_t pos = 0;
    int in = 0;
    *line = *sec_end = -1;
    while (pos < len)
    {
        const char *ls = buf + pos, *nl = memchr(ls, '\n', len - pos);
        const char *le = nl ? nl : buf + len, *s = ls, *e = le, *eq;
        size_t next = nl ? (size_t)(nl - buf) + 1 : len;
        trim(&s, &e);
        if (s < e && *s == '[')
        {
            const char *ns = s + 1, *ne = memchr(ns, ']', e - ns);
            if (in) break;
            if (ne) { trim(&ns, &ne); in = same(ns, ne, sec); }
            if (in) *sec_end = next;
        }
        else if (in && s < e)
        {
            *sec_end = next;
            if (*s != ';' && (eq = memchr(s, '=', e - s)) && *line < 0)
            {
                const char *ks = s, *ke = eq, *vs = eq + 1;
                trim(&ks, &ke);
                if (same(ks, ke, key))
                {
                    trim(&vs, &e);
                    if (e - vs >= 2 && (*vs == '"' || *vs == '\'') && e[-1] == *vs) { vs++; e--; }
                    *line = ls - buf; *line_end = next; *val = vs; *vlen = e - vs;
                }
            }
        }
        pos = next;
    }
}

/* size counts the terminator; the copy is cut to size - 1 bytes (at a UTF-8 character boundary)
 * and the return value is the number of bytes copied without the terminator. */
uint32_t GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, uint32_t size, const char *file)
{
    size_t len = 0, n;
    char *buf = read_all(file, &len);
    const char *v = def ? def : "";
    long line, line_end, sec_end;
    if (!out || size == 0) { free(buf); return 0; }
    n = strlen(v);
    while (n && v == def && (v[n - 1] == ' ' || v[n - 1] == '\t')) n--;
    if (buf && section && key)
    {
        const char *hv; size_t hn;
        ini_find(buf, len, section, key, &line, &line_end, &hv, &hn, &sec_end);
        if (line >= 0) { v = hv; n = hn; }
    }
    if (n > size - 1)
        for (n = size - 1; n && ((unsigned char)v[n] & 0xC0) == 0x80; n--) ;
    memcpy(out, v, n);
    out[n] = 0;
    free(buf);
    return (uint32_t)n;
}

/* Sets key=value in section (creating the file, the section or the key as needed); a null value
 * deletes the key. Lines are written the Windows way, "key=value" ended by CR LF. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    size_t len = 0;
    char *buf = read_all(file, &len);
    const char *hv; size_t hn;
    long line, line_end, sec_end, cut, resume;
    FILE *f;
    if (!section || !key || !file) { free(buf); errno = 87; return 0; }
    if (!buf && !value) return 1;
    if (!buf && !(buf = calloc(1, 1))) return 0;
    ini_find(buf, len, section, key, &line, &line_end, &hv, &hn, &sec_end);
    if (line < 0 && !value) { free(buf); return 1; }
    cut = line >= 0 ? line : sec_end >= 0 ? sec_end : (long)len;
    resume = line >= 0 ? line_end : cut;
    if (!(f = fopen(file, "wb"))) { free(buf); return 0; }
    fwrite(buf, 1, cut, f);
    if (value)
    {
        if (cut > 0 && buf[cut - 1] != '\n') fputs("\r\n", f);
        if (sec_end < 0) fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n", key, value);
    }
    fwrite(buf + resume, 1, len - resume, f);
    free(buf);
    return fclose(f) == 0;
}

/* ---- storage query (kernel32 CreateFile / DeviceIoControl) ---- */

static int device_handle;   /* the one handle CreateFile gives: it only marks an opened path */
static uint32_t bus_type;   /* STORAGE_BUS_TYPE of the path CreateFile opened last */

/* Opens an existing path (file, folder or device node) for the storage query; a missing path gives
 * INVALID_HANDLE_VALUE (-1) with ERROR_FILE_NOT_FOUND (2); CloseHandle takes the handle back. The path's
 * bus: USB (7) when its block device sits under a USB controller in sysfs, else SATA (11). */
intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *sa, uint32_t disposition, uint32_t flags, void *templ)
{
    struct stat st;
    char link[64], real[PATH_MAX];
    dev_t dev;
    if (!name || stat(name, &st) != 0) { errno = 2; return -1; }
    dev = S_ISBLK(st.st_mode) ? st.st_rdev : st.st_dev;
    snprintf(link, sizeof link, "/sys/dev/block/%u:%u", major(dev), minor(dev));
    bus_type = realpath(link, real) && strstr(real, "/usb") ? 7 : 11;
    return (intptr_t)&device_handle;
}

/* IOCTL_STORAGE_QUERY_PROPERTY, StorageDeviceProperty, PropertyStandardQuery: answers a
 * STORAGE_DEVICE_DESCRIPTOR with the opened path's BusType, without vendor strings. */
int DeviceIoControl(intptr_t device, uint32_t code, void *in, uint32_t in_size, void *out, uint32_t out_size, uint32_t *returned, void *overlapped)
{
    uint32_t d[10] = { 40, 40, 0, 0, 0, 0, 0, bus_type, 0, 0 };  /* Version, Size, type/flags, 4 offsets, BusType, RawPropertiesLength */
    if (returned) *returned = 0;
    if (device != (intptr_t)&device_handle) { errno = 6; return 0; }
    if (code != 0x2D1400 || !in || in_size < 8 || ((uint32_t *)in)[0] != 0 || ((uint32_t *)in)[1] != 0) { errno = 1; return 0; }
    if (!out || out_size < 8) { errno = 122; return 0; }
    if (out_size > sizeof d) out_size = sizeof d;
    memcpy(out, d, out_size);
    if (returned) *returned = out_size;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    if (handle != (intptr_t)&device_handle) { errno = 6; return 0; }   /* ERROR_INVALID_HANDLE */
    return 1;
}

/* ---- icons (shell32 SHGetFileInfo / ExtractIconEx, user32 DestroyIcon) ---- */

static int ends_with_ico(const char *p)
{
    size_t n = strlen(p);
    return n >= 4 && strcasecmp(p + n - 4, ".ico") == 0;
}

/* Where the shell would take a path's icon from: a folder's desktop.ini ([.ShellClassInfo]
 * IconResource=file,index, else IconFile and IconIndex), or the .ico file the path names itself. */
static int icon_location(const char *path, int is_dir, char *loc, size_t loc_size, int *index)
{
    *loc = 0;
    *index = 0;
    if (is_dir)
    {
        char ini[4096], num[32], *comma;
        snprintf(ini, sizeof ini, "%s/desktop.ini", path);
        if (GetPrivateProfileString(".ShellClassInfo", "IconResource", "", loc, loc_size, ini) > 0)
        {
            if ((comma = strrchr(loc, ','))) { *index = atoi(comma + 1); *comma = 0; }
        }
        else if (GetPrivateProfileString(".ShellClassInfo", "IconFile", "", loc, loc_size, ini) > 0)
        {
            GetPrivateProfileString(".ShellClassInfo", "IconIndex", "0", num, sizeof num, ini);
            *index = atoi(num);
        }
    }
    else if (ends_with_ico(path))
        snprintf(loc, loc_size, "%s", path);
    return *loc != 0;
}

static void gdip_start(void)
{
    static int started;
    GdiplusStartupInput input = { 1, NULL, 0, 0 };
    uintptr_t token;
    if (!started) started = GdiplusStartup(&token, &input, NULL) == 0;   /* Ok also when Mono started it */
}

/* An icon of size x size pixels from an .ico file (file relative to dir when not absolute), or a
 * blank transparent one when there is no .ico or it cannot be read. */
static GpImage *make_icon(const char *file, const char *dir, int size)
{
    GpImage *img = NULL, *scaled;
    unsigned w = 0, h = 0;
    gdip_start();
    if (file && *file && ends_with_ico(file))
    {
        char full[4096];
        uint16_t wide[4096];
        const unsigned char *s = (const unsigned char *)full;
        size_t n = 0;
        snprintf(full, sizeof full, "%s%s%s", file[0] != '/' && dir ? dir : "", file[0] != '/' && dir ? "/" : "", file);
        while (*s && n < 4094)   /* UTF-8 to UTF-16 */
        {
            uint32_t c = *s++;
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
            c &= more ? 0x3F >> more : 0x7F;
            while (more-- && (*s & 0xC0) == 0x80) c = (c << 6) | (*s++ & 0x3F);
            if (c >= 0x10000) { c -= 0x10000; wide[n++] = 0xD800 | (c >> 10); c = 0xDC00 | (c & 0x3FF); }
            wide[n++] = (uint16_t)c;
        }
        wide[n] = 0;
        if (GdipLoadImageFromFile(wide, &img) != 0) img = NULL;
    }
    if (img && GdipGetImageWidth(img, &w) == 0 && GdipGetImageHeight(img, &h) == 0 && (w != (unsigned)size || h != (unsigned)size))
    {
        if (GdipGetImageThumbnail(img, size, size, &scaled, NULL, NULL) != 0) scaled = NULL;
        GdipDisposeImage(img);
        img = scaled;
    }
    if (!img && GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, NULL, &img) != 0) img = NULL;
    return img;
}

/* SHFILEINFO as the code declares it (CharSet.Auto: 8-bit strings under Mono). */
typedef struct
{
    void *hIcon;
    int iIcon;
    uint32_t dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

enum { SHGFI_SMALLICON = 0x1, SHGFI_USEFILEATTRIBUTES = 0x10, SHGFI_ICON = 0x100, SHGFI_DISPLAYNAME = 0x200,
       SHGFI_TYPENAME = 0x400, SHGFI_ICONLOCATION = 0x1000 };

/* Answers from the path: with SHGFI_USEFILEATTRIBUTES the attributes say file or folder and the
 * path need not exist, otherwise a missing path fails (0). Icon and location: see icon_location;
 * icons are 32 px, 16 px with SHGFI_SMALLICON. Display name: the last part of the path. Type name:
 * "File folder" or "<EXT> File". Returns 1 on success. */
intptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, uint32_t size, uint32_t flags)
{
    struct stat st;
    int is_dir, index;
    char loc[260];
    const char *name, *end, *dot;
    if (!path) return 0;
    if (flags & SHGFI_USEFILEATTRIBUTES) is_dir = (attributes & 0x10) != 0;
    else if (stat(path, &st) != 0) return 0;
    else is_dir = S_ISDIR(st.st_mode);
    if (!info) return 1;
    memset(info, 0, sizeof *info);
    icon_location(path, is_dir, loc, sizeof loc, &index);
    if (flags & SHGFI_ICON)
    {
        info->hIcon = make_icon(loc, is_dir ? path : NULL, flags & SHGFI_SMALLICON ? 16 : 32);
        info->iIcon = index;
        if (!info->hIcon) return 0;
    }
    for (end = path + strlen(path); end > path + 1 && (end[-1] == '/' || end[-1] == '\\'); end--) ;
    for (name = end; name > path && name[-1] != '/' && name[-1] != '\\'; name--) ;
    if (flags & SHGFI_DISPLAYNAME)
        snprintf(info->szDisplayName, sizeof info->szDisplayName, "%.*s", (int)(end - name), name);
    if (flags & SHGFI_TYPENAME)
    {
        for (dot = end; dot > name && dot[-1] != '.'; dot--) ;
        if (is_dir) snprintf(info->szTypeName, sizeof info->szTypeName, "File folder");
        else if (dot > name) { int i; for (i = 0; dot + i < end && i < 70; i++) info->szTypeName[i] = (char)toupper((unsigned char)dot[i]); strcat(info->szTypeName, " File"); }
        else snprintf(info->szTypeName, sizeof info->szTypeName, "File");
    }
    if (flags & SHGFI_ICONLOCATION)
    {
        snprintf(info->szDisplayName, sizeof info->szDisplayName, "%s", loc);
        info->iIcon = index;
    }
    return 1;
}

/* One icon from the file: an .ico gives its icon at index 0 only; any other existing file (a PE
 * module, which the stand-in cannot read) gives a blank icon. Fills the first large (32 px) and
 * small (16 px) slot asked for and returns 1; a missing file or other .ico index gives 0. */
uint32_t ExtractIconEx(const char *file, int index, void **large, void **small, uint32_t count)
{
    struct stat st;
    if (!file || count == 0 || (!large && !small) || stat(file, &st) != 0 || (ends_with_ico(file) && index != 0)) return 0;
    if (large) large[0] = make_icon(file, NULL, 32);
    if (small) small[0] = make_icon(file, NULL, 16);
    return 1;
}

int DestroyIcon(void *icon)
{
    if (!icon) { errno = 1402; return 0; }   /* ERROR_INVALID_CURSOR_HANDLE */
    return GdipDisposeImage(icon) == 0;
}

/* No window of this process is ever active here. */
void *GetActiveWindow(void)
{
    return NULL;
}
