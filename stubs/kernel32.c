/*
 * Stand-in for two Windows kernel32 functions, GetPrivateProfileString and
 * WritePrivateProfileString, for running src/CIniFile.cs under Mono. Built into
 * libkernel32.so beside TorvaNor.dll, where Mono finds it for DllImport("kernel32").
 * Only what CIniFile calls: plain INI files of [section] and key=value lines.
 * File names come with backslashes; they are read as '/'.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *fnPath(const char *file)
{
    char *path = strdup(file);
    for (char *p = path; *p; p++)
    {
        if (*p == '\\') *p = '/';
    }
    return path;
}

/* Whole file as text, or an empty text when it can't be read. */
static char *fnLoad(const char *path)
{
    FILE *f = fopen(path, "rb");
    long size = 0;
    char *text;
    if (f && fseek(f, 0, SEEK_END) == 0) size = ftell(f);
    text = calloc(size > 0 ? size + 1 : 1, 1);
    if (f)
    {
        rewind(f);
        size = (long)fread(text, 1, size > 0 ? size : 0, f);
        text[size > 0 ? size : 0] = 0;
        fclose(f);
    }
    return text;
}

/* Copies the line [from, to) without its end and outer blanks. */
static void fnTrim(const char *from, const char *to, char *out, size_t size)
{
    size_t n;
    while (from < to && isspace((unsigned char)*from)) from++;
    while (to > from && isspace((unsigned char)to[-1])) to--;
    n = (size_t)(to - from) < size - 1 ? (size_t)(to - from) : size - 1;
    memcpy(out, from, n);
    out[n] = 0;
}

/* Kind of line: 1 a section header (name in out), 2 a key (key in out, value in value), 0 other. */
static int fnParse(const char *line, const char *end, char *out, char *value, size_t size)
{
    char tmp[4096];
    char *eq;
    fnTrim(line, end, tmp, sizeof tmp);
    if (tmp[0] == '[' && strchr(tmp, ']'))
    {
        fnTrim(tmp + 1, strchr(tmp, ']'), out, size);
        return 1;
    }
    eq = strchr(tmp, '=');
    if (tmp[0] == ';' || eq == NULL) return 0;
    fnTrim(tmp, eq, out, size);
    fnTrim(eq + 1, tmp + strlen(tmp), value, size);
    return 2;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *file)
{
    char *path = fnPath(file);
    char *text = fnLoad(path);
    char name[4096], value[4096];
    const char *found = def ? def : "";
    int inSection = 0;
    int n;
    for (char *line = text; *line; )
    {
        char *end = line + strcspn(line, "\n");
        int kind = fnParse(line, end, name, value, sizeof name);
        if (kind == 1) inSection = strcasecmp(name, section) == 0;
        else if (kind == 2 && inSection && strcasecmp(name, key) == 0)
        {
            found = value;
            break;
        }
        line = *end ? end + 1 : end;
    }
    if (size <= 0) n = 0;
    else
    {
        n = (int)strlen(found) < size - 1 ? (int)strlen(found) : size - 1;
        memcpy(buffer, found, n);
        buffer[n] = 0;
    }
    free(text);
    free(path);
    return n;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *path = fnPath(file);
    char *text = fnLoad(path);
    char name[4096], old[4096];
    int inSection = 0, seenSection = 0, done = 0;
    FILE *f = fopen(path, "wb");
    if (f == NULL)
    {
        free(text);
        free(path);
        return 0;
    }
    for (char *line = text; *line; )
    {
        char *end = line + strcspn(line, "\n");
        char *next = *end ? end + 1 : end;
        int kind = fnParse(line, end, name, old, sizeof name);
        if (kind == 1)
        {
            /* Leaving the section without the key: the key goes at its end. */
            if (inSection && !done)
            {
                fprintf(f, "%s=%s\n", key, value);
                done = 1;
            }
            inSection = strcasecmp(name, section) == 0;
            seenSection |= inSection;
        }
        if (kind == 2 && inSection && !done && strcasecmp(name, key) == 0)
        {
            fprintf(f, "%s=%s\n", key, value);
            done = 1;
        }
        else
        {
            fwrite(line, 1, next - line, f);
            if (!*end && end > line) fputc('\n', f);
        }
        line = next;
    }
    if (!done)
    {
        if (!seenSection) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, value);
    }
    fclose(f);
    free(text);
    free(path);
    return 1;
}
