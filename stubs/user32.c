/* Stand-in for Windows' user32.dll: the window manager's system menu and the one posted message the
   program sends. Menus only record their items; SC_CLOSE reaches Mono's X11 driver as the window
   manager's WM_DELETE_WINDOW, so the form closes as it does on Windows. */
#include <X11/Xlib.h>

#define MAX_ITEMS 256

static struct { void *menu; unsigned int id; } items[MAX_ITEMS];
static int item_count;

/* the window's handle stands for its system menu */
void *GetSystemMenu(void *hwnd, int revert)
{
    return hwnd;
}

void *InsertMenu(void *menu, int position, unsigned int flags, unsigned int id, const char *text)
{
    if (item_count == MAX_ITEMS) return 0;
    items[item_count].menu = menu;
    items[item_count++].id = id;
    return (void *)1;
}

/* succeeds when the menu has the item */
int ModifyMenu(void *menu, unsigned int position, unsigned int flags, unsigned int id, const char *text)
{
    int i;
    for (i = 0; i < item_count; i++)
        if (items[i].menu == menu && items[i].id == position) return 1;
    return 0;
}

int PostMessage(void *hwnd, unsigned int msg, int wparam, int lparam)
{
    Display *d;
    XEvent ev = { 0 };

    if (msg != 0x112 || wparam != 0xF060 || !(d = XOpenDisplay(NULL))) return 0;   /* WM_SYSCOMMAND, SC_CLOSE */
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
    ev.xclient.data.l[1] = CurrentTime;
    XSendEvent(d, (Window)hwnd, False, NoEventMask, &ev);
    XFlush(d);
    XCloseDisplay(d);
    return 1;
}
