/*
 * Stand-in help for serial ports that are pseudo-terminals (the amplifier stand-in's port).
 * Loaded with LD_PRELOAD into the program and the tests. Mono's SerialPort.Open sets DTR/RTS
 * through the modem-control ioctls, which a pseudo-terminal refuses with ENOTTY; this lets
 * TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed where the kernel answers ENOTTY and changes
 * nothing else.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
