/* Stand-in for the USB serial cable's driver. Preloaded into the program, it lets Mono's
 * SerialPort open a pseudo-terminal such as the one of stubs/radio.py: where the real ioctl fails
 * with ENOTTY for a modem-line or serial-info request, it answers it as done.
 * Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY)
    {
        if (request == TIOCMGET) { *(int *)arg = 0; return 0; }
        if (request == TIOCGSERIAL) { memset(arg, 0, sizeof(struct serial_struct)); return 0; }
        if (request == TIOCMSET || request == TIOCSSERIAL) return 0;
    }
    return ret;
}
