/* Stand-in for Windows' KERNEL32.DLL: the two INI file calls that IniFileIO makes, working on real
   INI files. Paths arrive as the program builds them, with backslashes; they become slashes here. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

/* the whole file, "" when it is missing */
static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n = 0;
    char *s;
    if (f) { fseek(f, 0, SEEK_END); n = ftell(f); rewind(f); }
    s = calloc(n + 1, 1);
    if (f) { fread(s, 1, n, f); fclose(f); }
    return s;
}

static const char *skip(const char *s, const char *e) { while (s < e && (*s == ' ' || *s == '\t')) s++; return s; }
static const char *back(const char *s, const char *e) { while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) e--; return e; }

/* [s,e) without spaces around it is name, case aside */
static int same(const char *s, const char *e, const char *name)
{
    s = skip(s, e);
    e = back(s, e);
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* a "[section]" line: 1, and *in tells whether it is app's section */
static int header(const char *s, const char *e, const char *app, int *in)
{
    const char *c;
    s = skip(s, e);
    if (s == e || *s != '[' || !(c = memchr(s, ']', e - s))) return 0;
    *in = same(s + 1, c, app);
    return 1;
}

/* a "key=value" line of this key: where its value starts, else NULL */
static const char *entry(const char *s, const char *e, const char *key)
{
    const char *eq = memchr(s, '=', e - s);
    return eq && same(s, eq, key) ? eq + 1 : NULL;
}

static char *line_end(char *s)
{
    char *e = strchr(s, '\n');
    return e ? e : s + strlen(s);
}

unsigned int GetPrivateProfileString(const char *app, const char *key, const char *def, char *ret, unsigned int size, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *s, *e;
    const char *v = NULL, *ve = NULL;
    unsigned int n;
    int in = 0;

    for (s = text; *s && !v; s = *e ? e + 1 : e) {
        e = line_end(s);
        if (!header(s, e, app, &in) && in && (v = entry(s, e, key))) {
            v = skip(v, e);
            ve = back(v, e);
        }
    }
    if (!v) {
        v = def ? def : "";
        ve = v + strlen(v);
    }
    n = ve - v;
    if (n >= size) n = size ? size - 1 : 0;
    if (size) { memcpy(ret, v, n); ret[n] = 0; }
    free(text);
    free(path);
    return n;
}

/* sets key in app's section, adding either where missing; value NULL deletes the key */
int WritePrivateProfileString(const char *app, const char *key, const char *value, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *s, *e;
    FILE *f = fopen(path, "w");
    int in = 0, was, found = 0;

    if (f) {
        for (s = text; *s; s = *e ? e + 1 : e) {
            e = line_end(s);
            was = in;
            if (header(s, e, app, &in)) {
                if (was && !found && value) { fprintf(f, "%s=%s\n", key, value); found = 1; }
            } else if (in && entry(s, e, key)) {
                if (value && !found) fprintf(f, "%s=%s\n", key, value);
                found = 1;
                continue;
            }
            fwrite(s, 1, e - s, f);
            fputc('\n', f);
        }
        if (!found && value) {
            if (!in) fprintf(f, "[%s]\n", app);
            fprintf(f, "%s=%s\n", key, value);
        }
        fclose(f);
    }
    free(text);
    free(path);
    return f != NULL;
}
