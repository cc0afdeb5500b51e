/* Stand-in for the Windows user32 and kernel32 calls the application makes, which have no
 * counterpart under Mono. Built as libuser32.so and libkernel32.so, which Mono loads for
 * "user32.dll" and "kernel32.dll". There are no Windows windows here, so each call answers as
 * Windows does when no such window exists. */
#include <stdint.h>

/* No window: no related window either. */
void *GetWindow(void *hWnd, unsigned int uCmd) { return 0; }

/* No window has that class or title. */
void *FindWindowA(const char *lpClassName, const char *lpWindowName) { return 0; }

/* A message to no window is not processed. */
int32_t SendMessage(void *hWnd, int32_t msg, intptr_t wParam, intptr_t lParam) { return 0; }

/* A null handle is not a valid handle, so nothing is closed. */
int CloseHandle(void *handle) { return 0; }
