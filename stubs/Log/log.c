/* Stand-in for Log.dll, the product's native logger (not in the repository), so code that logs
 * can run under Mono on Linux. Every logging call appends its text as one line to the file that
 * SetPath named; before SetPath, or below the level SetLevel set, lines are dropped. Built by the
 * test project with gcc as libLog.so and mapped to "Log.dll" in EvlaZo.dll.config. */
#include <stdio.h>
#include <string.h>

static char log_path[4096];
static int log_level = 7;

int SetPath(const char *path)
{
    if (path == NULL || strlen(path) >= sizeof(log_path))
        return -1;
    strcpy(log_path, path);
    return 0;
}

int SetLevel(int level)
{
    log_level = level;
    return 0;
}

void CleanLog(void)
{
    FILE *f;
    if (log_path[0] == '\0')
        return;
    f = fopen(log_path, "w");
    if (f != NULL)
        fclose(f);
}

void LogDisposable(void)
{
    log_path[0] = '\0';
}

static int write_line(int priority, const char *info)
{
    FILE *f;
    if (log_path[0] == '\0' || priority > log_level)
        return 0;
    f = fopen(log_path, "a");
    if (f == NULL)
        return -1;
    fprintf(f, "%s\n", info != NULL ? info : "");
    fclose(f);
    return 0;
}

/* Priorities as in Log.cs: 3 error, 4 warning, 5 notice, 6 info, 7 debug. */
int UserErr(const char *info) { return write_line(3, info); }
int SystemErr(const char *info) { return write_line(3, info); }
int UserWarning(const char *info) { return write_line(4, info); }
int SystemWarning(const char *info) { return write_line(4, info); }
int UserNotice(const char *info) { return write_line(5, info); }
int SystemNotice(const char *info) { return write_line(5, info); }
int UserInfo(const char *info) { return write_line(6, info); }
int SystemInfo(const char *info) { return write_line(6, info); }
int UserDebug(const char *info) { return write_line(7, info); }
int SystemDebug(const char *info) { return write_line(7, info); }
