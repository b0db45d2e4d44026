/*
 * Plain stand-in for Windows' user32.dll under Mono (built as libuser32.so, mapped by the
 * dllmap in CNISClient's App.config): SetForegroundWindow, which the report preview forms
 * call when shown. The window manager raises new windows itself; this only reports success.
 */
int SetForegroundWindow(int hWnd)
{
    return 1;
}
