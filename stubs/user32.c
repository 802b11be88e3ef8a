/* Stand-in for the Windows desktop, as user32.dll and shell32.dll: keeps and prints what is set. */
#include <stdio.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cbSize; void *hWnd; unsigned uCallbackMessage, uEdge; RECT rc; long lParam; } APPBARDATA;
typedef struct { int cbSize; RECT rcMonitor, rcWork; int dwFlags; char szDevice[32]; } MONITORINFOEX;

static long taskbar;
static int cursor, minimised;
static RECT window, display = { 0, 0, 1920, 1080 };

static void say(const char *line)
{
    puts(line);
    fflush(stdout);
}

void *FindWindow(const char *cls, const char *name)
{
    return (void *)2;
}

long SHAppBarMessage(unsigned msg, APPBARDATA *data)
{
    taskbar = data->lParam;
    say(taskbar == 1 ? "[shell32] taskbar AutoHide" : "[shell32] taskbar AlwaysOnTop");
    return 1;
}

int ShowCursor(int show)
{
    cursor += show ? 1 : -1;
    say(cursor >= 0 ? "[user32] cursor shown" : "[user32] cursor hidden");
    return cursor;
}

void *GetActiveWindow(void)
{
    return (void *)1;
}

int MoveWindow(void *wnd, int x, int y, int width, int height, int repaint)
{
    window = (RECT){ x, y, x + width, y + height };
    printf("[user32] window %d,%d %dx%d\n", x, y, width, height);
    fflush(stdout);
    return 1;
}

int ShowWindow(void *wnd, int cmd)
{
    minimised = cmd == 6;
    say(minimised ? "[user32] window minimised" : "[user32] window shown");
    return 1;
}

int EnumDisplayMonitors(void *hdc, RECT *clip, int (*callback)(void *, void *, RECT *, long), long data)
{
    return callback((void *)1, 0, &display, data);
}

int GetMonitorInfo(void *monitor, MONITORINFOEX *info)
{
    info->rcMonitor = info->rcWork = display;
    info->dwFlags = 1;
    strcpy(info->szDevice, "\\\\.\\DISPLAY1");
    return 1;
}
