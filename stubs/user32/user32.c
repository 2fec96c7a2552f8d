/* Stands in for Windows' user32.dll: the window functions that the add-in's UnmanagedWrapper imports.
 * Each export hands on to a handler that the Visual Studio stand-in (devenv.exe, NativeWindows.cs) registers at
 * start through user32_set_handlers; the handlers act on its Windows Forms windows. Built as libuser32.so. */
#include <stddef.h>
#include <stdlib.h>

typedef int (*enum_proc)(void *hwnd, void *lparam);

static void *(*get_focus)(void);
static void *(*set_focus)(void *hwnd);
static void *(*set_parent)(void *child, void *parent);
static int (*show_window)(void *hwnd, int cmd);
static int (*redraw_window)(void *hwnd, int flags);
static int (*list_children)(void *parent, void **buffer, int size);
static int (*class_name)(void *hwnd, char *buffer, int size);
static void *(*find_window)(void *parent, void *after, const char *cls, const char *caption);

void user32_set_handlers(void *(*getFocus)(void), void *(*setFocus)(void *), void *(*setParent)(void *, void *),
	int (*showWindow)(void *, int), int (*redrawWindow)(void *, int), int (*listChildren)(void *, void **, int),
	int (*className)(void *, char *, int), void *(*findWindow)(void *, void *, const char *, const char *))
{
	get_focus = getFocus; set_focus = setFocus; set_parent = setParent; show_window = showWindow;
	redraw_window = redrawWindow; list_children = listChildren; class_name = className; find_window = findWindow;
}

void *GetFocus(void) { return get_focus(); }
void *SetFocus(void *hWnd) { return set_focus(hWnd); }
void *SetParent(void *hWndChild, void *hWndNewParent) { return set_parent(hWndChild, hWndNewParent); }
int ShowWindow(void *hWnd, int nCmdShow) { return show_window(hWnd, nCmdShow); }

int RedrawWindow(void *hWnd, void *lprcUpdate, void *hrgnUpdate, int flags)
{
	return redraw_window(hWnd, flags);
}

/* The host lists the descendants (depth first); the callback sees each until it returns 0. */
int EnumChildWindows(void *hWndParent, enum_proc lpEnumFunc, void *lParam)
{
	int count = list_children(hWndParent, NULL, 0), i;
	void **children = malloc((count > 0 ? count : 1) * sizeof(void *));
	count = list_children(hWndParent, children, count);
	for (i = 0; i < count && lpEnumFunc(children[i], lParam); i++)
		;
	free(children);
	return count > 0;
}

/* The class name is copied into the caller's buffer, cut to nMaxCount - 1 bytes; returns its length. */
void *GetClassName(void *hWnd, char *lpClassName, int nMaxCount)
{
	return (void *)(ptrdiff_t)class_name(hWnd, lpClassName, nMaxCount);
}

void *FindWindowEx(void *hwndParent, void *hwndChildAfter, const char *lpszClass, const char *lpszWindow)
{
	return find_window(hwndParent, hwndChildAfter, lpszClass, lpszWindow);
}
