/*
 * Stand-in shim for the EKG device's serial port (not part of the monitor): preloaded into mono
 * (LD_PRELOAD), it lets SerialPort open the pseudo-terminal that ekg_device.py links as COM4.
 * Mono sets the DTR and RTS modem lines when it opens a port; a pseudo-terminal has none and
 * refuses those four requests with ENOTTY. Here they succeed instead, with no lines set; every
 * other call goes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, argument);
    if (result == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)argument = 0;
        return 0;
    }
    return result;
}
