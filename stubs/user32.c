/* Stand-in for Windows' user32.dll: SetCursorPos answers success and moves nothing. */
int SetCursorPos(int x, int y) { return 1; }
