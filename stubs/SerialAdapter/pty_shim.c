/*
 * Stand-in for a USB serial adapter's line control on a pseudo-terminal (LD_PRELOAD).
 *
 * The serial tests and the example run TalleRa's SerialCommunicator (System.IO.Ports on .NET) against a
 * socat pty pair instead of a real adapter. .NET's SerialPort refuses a bare pty for two reasons, and
 * loses bytes on it for a third:
 *  (a) a pty has no modem lines: TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail with ENOTTY, so setting
 *      DtrEnable throws. Here those requests succeed and report DTR, RTS, CTS, DSR and DCD on.
 *  (b) the pty driver forces 8 data bits and no parity; glibc's tcsetattr reads the settings back and
 *      returns EINVAL when only parity/data bits differ from the request (every reopen with Parity.Even
 *      or 7E2). Here tcsetattr is the plain TCSETS/TCSETSW/TCSETSF ioctl (glibc's struct termios starts
 *      with the kernel's layout on x86_64 and arm64).
 *  (c) on a pty, bytes written are already in the peer's input buffer; tcflush(TCOFLUSH) on the slave
 *      throws them away there before socat has passed them on (a reopen right after a send, as before
 *      every request, lost the 300-baud preamble under load). An adapter drains its output on close, so
 *      here discarding the output of a pty slave discards nothing; the input queue is flushed as asked.
 * Real serial devices are not affected: the modem-line requests are only answered when the real ioctl
 * fails with ENOTTY, and tcflush is only changed for pty slaves.
 *
 * Build: gcc -shared -fPIC -o pty_shim.so pty_shim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return rc;
}

int tcsetattr(int fd, int optional_actions, const struct termios *termios_p)
{
    unsigned long request;

    switch (optional_actions)
    {
    case TCSANOW:   request = TCSETS;  break;
    case TCSADRAIN: request = TCSETSW; break;
    case TCSAFLUSH: request = TCSETSF; break;
    default:        errno = EINVAL; return -1;
    }
    return ioctl(fd, request, termios_p);
}

int tcflush(int fd, int queue_selector)
{
    struct stat st;

    /* Unix98 pty slaves: majors 136-143 */
    if (fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143)
    {
        if (queue_selector == TCOFLUSH)
            return 0;
        if (queue_selector == TCIOFLUSH)
            queue_selector = TCIFLUSH;
    }
    return ioctl(fd, TCFLSH, queue_selector);
}
