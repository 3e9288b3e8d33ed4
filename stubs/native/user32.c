/* Stand-in for Windows' user32.dll: the three system-menu calls of CommMsg.DisableMenuItem.
 * Each window's system menu is an item count (7, as Windows gives a main window); RemoveMenu
 * by position takes one item off it. */
#define MAX_WINDOWS 256
#define SYSTEM_MENU_ITEMS 7
#define MF_BYPOSITION 0x400

static int windows[MAX_WINDOWS];
static int counts[MAX_WINDOWS];
static int used;

/* The menu handle is the slot of the window, plus one. */
int GetSystemMenu(int hwnd, int revert)
{
    int i;
    for (i = 0; i < used; i++)
        if (windows[i] == hwnd) break;
    if (i == used) {
        if (used == MAX_WINDOWS) return 0;
        windows[used] = hwnd;
        counts[used++] = SYSTEM_MENU_ITEMS;
    }
    if (revert) counts[i] = SYSTEM_MENU_ITEMS;
    return revert ? 0 : i + 1;
}

int GetMenuItemCount(int menu)
{
    return (menu >= 1 && menu <= used) ? counts[menu - 1] : -1;
}

int RemoveMenu(int menu, int position, int flags)
{
    if (menu < 1 || menu > used || !(flags & MF_BYPOSITION)) return 0;
    if (position < 0 || position >= counts[menu - 1]) return 0;
    counts[menu - 1]--;
    return 1;
}
