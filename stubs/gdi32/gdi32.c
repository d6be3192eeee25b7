/* Stand-in for the two Windows gdi32.dll calls the eApp makes (DeleteObject, GetDeviceCaps),
 * for Mono on Linux, where System.Drawing is libgdiplus: there a bitmap handle is a GDI+ image
 * and a device context is the GDI+ graphics it came from. Built as libgdi32.so; the
 * assemblies' .dll.config map gdi32.dll to it. */
#include <stdint.h>
#include <stdlib.h>
#include <stdio.h>

extern int GdipDisposeImage(void *image);
extern int GdipGetDpiX(void *graphics, float *dpi);
extern int GdipGetDpiY(void *graphics, float *dpi);
extern int GdipGetPageUnit(void *graphics, int *unit);
extern int GdipSetPageUnit(void *graphics, int unit);
extern int GdipGetVisibleClipBounds(void *graphics, float *rect);
extern int GdipGetDC(void *graphics, void **hdc);
extern int GdipReleaseDC(void *graphics, void *hdc);

/* Frees a handle made by Bitmap.GetHbitmap. */
int DeleteObject(void *handle)
{
	return handle != NULL && GdipDisposeImage(handle) == 0;
}

/* The caller passes the device context as 32 bits; the graphics lies in one of the process's
 * writable heap mappings, so the upper half is taken from the mapping that holds the address so
 * completed (NULL when none does, rather than a guess that could fault). Executable mappings
 * (Mono's JIT code, some below 4 GB) never hold one and are skipped. */
static void *graphics_from(int32_t hdc)
{
	char line[512];
	void *found = NULL;
	FILE *maps = fopen("/proc/self/maps", "r");
	if (maps == NULL)
		return NULL;
	while (found == NULL && fgets(line, sizeof line, maps) != NULL) {
		unsigned long start, end;
		char perms[5];
		if (sscanf(line, "%lx-%lx %4s", &start, &end, perms) != 3 || perms[0] != 'r' || perms[1] != 'w' || perms[2] == 'x')
			continue;
		for (unsigned long high = start & ~0xFFFFFFFFul; high <= (end & ~0xFFFFFFFFul); high += 0x100000000ul) {
			unsigned long candidate = high | (uint32_t)hdc;
			if (candidate >= start && candidate + 64 <= end) {
				found = (void *)candidate;
				break;
			}
		}
	}
	fclose(maps);
	return found;
}

#define HORZSIZE 4
#define VERTSIZE 6
#define HORZRES 8
#define VERTRES 10
#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define PHYSICALWIDTH 110
#define PHYSICALHEIGHT 111
#define PHYSICALOFFSETX 112
#define PHYSICALOFFSETY 113
#define UNIT_PIXEL 2

/* Answers from the graphics' resolution and drawable area; a GDI+ surface has no hard margin,
 * so the physical offsets are 0 and the physical size is the drawable size. GDI+ refuses
 * queries while its device context is out, so it is handed back for them and taken again. */
short GetDeviceCaps(int32_t hdc, short index)
{
	void *g = graphics_from(hdc);
	float dpix = 0, dpiy = 0, rect[4] = {0, 0, 0, 0};
	int unit = 0, ok;
	void *dc = NULL;
	if (g == NULL || GdipReleaseDC(g, g) != 0)
		return 0;
	ok = GdipGetDpiX(g, &dpix) == 0 && GdipGetDpiY(g, &dpiy) == 0;
	GdipGetPageUnit(g, &unit);
	GdipSetPageUnit(g, UNIT_PIXEL);
	GdipGetVisibleClipBounds(g, rect);
	GdipSetPageUnit(g, unit);
	GdipGetDC(g, &dc);
	if (!ok)
		return 0;
	switch (index) {
	case HORZRES: case PHYSICALWIDTH: return (short)rect[2];
	case VERTRES: case PHYSICALHEIGHT: return (short)rect[3];
	case HORZSIZE: return (short)(rect[2] * 25.4f / dpix + 0.5f);
	case VERTSIZE: return (short)(rect[3] * 25.4f / dpiy + 0.5f);
	case LOGPIXELSX: return (short)dpix;
	case LOGPIXELSY: return (short)dpiy;
	default: return 0;
	}
}
