/*
 * Stand-in for the Windows profile-string API (kernel32's GetPrivateProfileString and
 * WritePrivateProfileString), written for this project so that Mono finds it for
 * DllImport("kernel32") as libkernel32.so next to the program's DLL. Only the two calls the
 * program makes. The path is used exactly as given (no backslash conversion), as Mono's own
 * file calls do. Build: gcc -shared -fPIC -O2 -o libkernel32.so kernel32.c
 */
#define _GNU_SOURCE /* memmem */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Reads the whole file; returns NULL (and *len 0) if it cannot be opened. */
static char *read_file(const char *path, size_t *len) {
    FILE *f = fopen(path, "rb");
    char *buf; size_t cap = 4096, n = 0, r;
    *len = 0;
    if (!f) return NULL;
    buf = malloc(cap);
    while (buf && (r = fread(buf + n, 1, cap - n, f)) > 0) {
        n += r;
        if (n == cap) { char *nb = realloc(buf, cap *= 2); if (!nb) { free(buf); buf = NULL; } else buf = nb; }
    }
    fclose(f);
    *len = n;
    return buf;
}

static int is_space(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\v' || c == '\f'; }
static void trim(const char *buf, size_t *s, size_t *e) {
    while (*s < *e && is_space(buf[*s])) (*s)++;
    while (*e > *s && is_space(buf[*e - 1])) (*e)--;
}
static int same(const char *buf, size_t s, size_t e, const char *name) {
    size_t n = strlen(name);
    return e - s == n && strncasecmp(buf + s, name, n) == 0;
}

/* What a scan of the file found for a section and key. */
struct hit {
    int sec_found, key_found;
    size_t line_s, line_e;  /* the key's line, without its line ending */
    size_t val_s, val_e;    /* its value, trimmed */
    size_t ins;             /* just past the last non-blank line of the section */
    int ins_nl;             /* whether that line ends with a newline */
};

static void scan(const char *buf, size_t len, const char *section, const char *key, struct hit *h) {
    size_t pos = 0;
    int in_sec = 0;
    memset(h, 0, sizeof *h);
    while (pos < len) {
        size_t ls = pos, le, s, e, eq;
        while (pos < len && buf[pos] != '\n') pos++;
        le = pos;
        if (pos < len) pos++;               /* past '\n' */
        if (le > ls && buf[le - 1] == '\r') le--;
        s = ls; e = le; trim(buf, &s, &e);
        if (s == e) continue;
        if (buf[s] == '[') {
            size_t ns = s + 1, ne = ns;
            if (in_sec) return;             /* first matching section ends here */
            while (ne < e && buf[ne] != ']') ne++;
            trim(buf, &ns, &ne);
            if (same(buf, ns, ne, section)) {
                in_sec = h->sec_found = 1;
                h->ins = pos; h->ins_nl = buf[pos - 1] == '\n';
            }
            continue;
        }
        if (!in_sec) continue;
        h->ins = pos; h->ins_nl = buf[pos - 1] == '\n';
        if (buf[s] == ';' || buf[s] == '#') continue;
        for (eq = s; eq < e && buf[eq] != '='; eq++) {}
        if (eq == e) continue;
        {
            size_t ks = s, ke = eq, vs = eq + 1, ve = e;
            trim(buf, &ks, &ke);
            if (!same(buf, ks, ke, key)) continue;
            trim(buf, &vs, &ve);
            h->key_found = 1;
            h->line_s = ls; h->line_e = le; h->val_s = vs; h->val_e = ve;
            return;
        }
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path) {
    size_t len = 0, n;
    char *buf = NULL;
    const char *src;
    struct hit h;
    if (!ret || size <= 0) return 0;
    if (!def) def = "";
    src = def; n = strlen(def);
    if (section && key && path && (buf = read_file(path, &len)) != NULL) {
        scan(buf, len, section, key, &h);
        if (h.key_found) { src = buf + h.val_s; n = h.val_e - h.val_s; }
    }
    if (n > (size_t)size - 1) {             /* cut, but not inside a UTF-8 sequence */
        n = (size_t)size - 1;
        while (n > 0 && ((unsigned char)src[n] & 0xC0) == 0x80) n--;
    }
    memcpy(ret, src, n);
    ret[n] = '\0';
    free(buf);
    return (int)n;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val,
                                    const char *path) {
    size_t len = 0, a, b;
    char *buf;
    const char *nl;
    FILE *f;
    struct hit h;
    int ok;
    if (!section || !key || !val || !path) return 0;
    buf = read_file(path, &len);
    nl = (buf && memmem(buf, len, "\r\n", 2)) ? "\r\n" : "\n";
    scan(buf ? buf : "", len, section, key, &h);
    f = fopen(path, "wb");
    if (!f) { free(buf); return 0; }
    if (h.key_found) { a = h.line_s; b = h.line_e; }
    else if (h.sec_found) { a = b = h.ins; }
    else { a = b = len; }
    ok = fwrite(buf ? buf : "", 1, a, f) == a;
    if (h.key_found) {
        fprintf(f, "%s=%s", key, val);
    } else if (h.sec_found) {
        fprintf(f, "%s%s=%s%s", h.ins_nl ? "" : nl, key, val, nl);
    } else {
        fprintf(f, "%s[%s]%s%s=%s%s", (len > 0 && buf[len - 1] != '\n') ? nl : "", section, nl, key, val, nl);
    }
    ok = ok && fwrite(buf ? buf + b : "", 1, len - b, f) == len - b;
    ok = (fclose(f) == 0) && ok;
    free(buf);
    return ok ? 1 : 0;
}
