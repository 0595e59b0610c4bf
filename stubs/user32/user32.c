/*
 * Stand-in for the one call of user32.dll, the Windows API, that the status bar makes:
 * GetKeyState. Its low bit is the lock state that the X server holds for the Caps key (0x14)
 * and the Num key (0x90); other keys read as off.
 */
#include <X11/XKBlib.h>
#include <X11/keysym.h>

short GetKeyState(int nVirtKey)
{
	static Display *display;
	XkbStateRec state;
	unsigned int mask;

	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;
	if (nVirtKey == 0x14)
		mask = LockMask;
	else if (nVirtKey == 0x90)
		mask = XkbKeysymToModifiers(display, XK_Num_Lock);
	else
		return 0;
	if (XkbGetState(display, XkbUseCoreKbd, &state) != Success)
		return 0;
	return (state.locked_mods & mask) ? 1 : 0;
}
