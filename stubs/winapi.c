/*
 * Stand-in for Windows' user32.dll and gdi32.dll under Mono on Linux, built as libuser32.so and
 * libgdi32.so (Mono finds "user32.dll" as libuser32.so beside the exe or on LD_LIBRARY_PATH).
 * It answers only the entry points that the program's DllImports call: a 96 dpi screen and
 * success. X delivers no WM_HOTKEY, so a registered hotkey never fires here.
 */
#include <stdint.h>

#define LOGPIXELSX 88

int SetProcessDPIAware(void)
{
    return 1;
}

void *GetDC(void *hWnd)
{
    /* Any non-null handle will do: GetDeviceCaps answers the same for every device. */
    return (void *)1;
}

int ReleaseDC(void *hWnd, void *hDC)
{
    return 1;
}

int GetDeviceCaps(void *hdc, int nIndex)
{
    return nIndex == LOGPIXELSX ? 96 : 0;
}

int RegisterHotKey(void *hWnd, int id, unsigned int fsModifiers, unsigned int vk)
{
    return 1;
}
