/* A stand-in for the Windows screen device contexts (user32's GetDC/ReleaseDC, gdi32's
   GetDeviceCaps), answering a plain 96-dpi screen 1920 pixels wide. The builds of the tests and
   the example compile it into their output folders as user32.dll.so and gdi32.dll.so, the names
   under which .NET's DllImport finds "user32.dll" and "gdi32.dll" on Linux. */
void *GetDC(void *hwnd)
{
    return (void *)1;
}

void *ReleaseDC(void *hwnd, void *hdc)
{
    return (void *)1;
}

int GetDeviceCaps(void *hdc, int index)
{
    if (index == 4)
    {
        return 508; /* HORZSIZE: 1920 px at 96 dpi is 20 inches, 508 mm */
    }
    if (index == 8)
    {
        return 1920; /* HORZRES */
    }
    return 0;
}
