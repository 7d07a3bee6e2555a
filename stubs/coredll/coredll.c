/*
 * Stand-in for the handheld's OS library coredll.dll, written for this project: the window calls
 * that the settings screen makes. A window is a named pipe (FIFO) called CLASS.TITLE in one folder,
 * $COREDLL_WINDOWS or else /tmp/coredll; it exists while its program holds the pipe open for
 * reading. A message sent to it is one line "MSG WPARAM LPARAM" in that pipe.
 */
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MAX_WINDOWS 64
#define MAX_PATH_LENGTH 512

static char windows[MAX_WINDOWS][MAX_PATH_LENGTH];
static int window_count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* The OS's strings are UTF-16; window names here are plain ASCII. */
static void narrow(const uint16_t *text, char *out, size_t size)
{
    size_t i = 0;
    for (; text != NULL && text[i] != 0 && i + 1 < size; i++)
        out[i] = (char)text[i];
    out[i] = 0;
}

/* A handle is the window's place in the table of windows found so far, counted from 1. */
intptr_t FindWindow(const uint16_t *className, const uint16_t *windowName)
{
    char name[2][200], path[MAX_PATH_LENGTH];
    const char *folder = getenv("COREDLL_WINDOWS");
    narrow(className, name[0], sizeof name[0]);
    narrow(windowName, name[1], sizeof name[1]);
    snprintf(path, sizeof path, "%s/%s.%s", folder != NULL ? folder : "/tmp/coredll", name[0], name[1]);

    /* Opening the pipe for writing fails when no program holds it open for reading. */
    int fd = open(path, O_WRONLY | O_NONBLOCK);
    if (fd < 0)
        return 0;
    close(fd);

    intptr_t handle = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < window_count && handle == 0; i++)
        if (strcmp(windows[i], path) == 0)
            handle = i + 1;
    if (handle == 0 && window_count < MAX_WINDOWS) {
        strcpy(windows[window_count], path);
        handle = ++window_count;
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

int SendMessage(intptr_t hWnd, int msg, int wParam, uint32_t lParam)
{
    char path[MAX_PATH_LENGTH];
    pthread_mutex_lock(&lock);
    int known = hWnd > 0 && hWnd <= window_count;
    if (known)
        strcpy(path, windows[hWnd - 1]);
    pthread_mutex_unlock(&lock);
    if (!known)
        return 0;

    int fd = open(path, O_WRONLY | O_NONBLOCK);
    if (fd < 0)
        return 0;
    dprintf(fd, "%d %d %u\n", msg, wParam, lParam);
    close(fd);
    return 1;
}
