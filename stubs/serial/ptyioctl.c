/* Stand-in for a serial line's modem control under Linux: Mono sets DTR/RTS when it opens a port,
   with ioctls that a pseudo-terminal refuses. Loaded with LD_PRELOAD, this answers success for those
   requests when the real call fails, so a socat pty pair can play a serial device. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    r = real(fd, request, arg);
    if (r < 0 && (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
