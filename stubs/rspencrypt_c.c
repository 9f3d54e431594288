/* Stand-in for rspencrypt_c.dll: the functions that src/Encrypt.cs declares, over OpenSSL's libcrypto. */
#include <openssl/evp.h>
#include <openssl/provider.h>
#include <openssl/rand.h>
#include <openssl/sha.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/resource.h>
#include <unistd.h>

static volatile int status, progress, retval, paused, cancelled;

__attribute__((constructor)) static void load(void)
{
    OSSL_PROVIDER_load(NULL, "legacy");
    OSSL_PROVIDER_load(NULL, "default");
}

/* c: 0 AES, 1 AES_CTR, 2 RC4; size: a file job's, to follow and steer it */
static int run(int c, int enc, FILE *in, FILE *out, const char *pw, long size)
{
    const EVP_CIPHER *ci = c == 2 ? EVP_rc4() : c ? EVP_aes_256_ctr() : EVP_aes_256_cbc();
    unsigned char key[32], iv[16], buf[65536], ob[65536 + 16];
    int ivl = EVP_CIPHER_get_iv_length(ci), n, m, r;
    SHA256((const unsigned char *)pw, strlen(pw), key);
    if (enc)
        RAND_bytes(iv, ivl), fwrite(iv, 1, ivl, out);
    else if ((int)fread(iv, 1, ivl, in) < ivl)
        return 3;
    EVP_CIPHER_CTX *x = EVP_CIPHER_CTX_new();
    EVP_CipherInit_ex(x, ci, NULL, key, iv, enc);
    while (!(size && cancelled) && (n = fread(buf, 1, sizeof buf, in)) > 0) {
        while (size && paused && !cancelled)
            usleep(10000);
        EVP_CipherUpdate(x, ob, &m, buf, n);
        fwrite(ob, 1, m, out);
        if (size)
            progress = ftell(in) * 100 / size;
    }
    if (!(r = size && cancelled ? 4 : EVP_CipherFinal_ex(x, ob, &m) ? 0 : 3))
        fwrite(ob, 1, m, out);
    EVP_CIPHER_CTX_free(x);
    return r;
}

static void begin(void)
{
    paused = cancelled = progress = 0;
    status = 1;
}

static int file(int c, int enc, const char *i, const char *o, const char *pw)
{
    FILE *in = fopen(i, "rb"), *out;
    int r = 1;
    if (in) {
        r = 2;
        if ((out = fopen(o, "wb"))) {
            fseek(in, 0, SEEK_END);
            long size = ftell(in);
            rewind(in);
            r = run(c, enc, in, out, pw, size);
            fclose(out);
            if (r)
                remove(o);
        }
        fclose(in);
    }
    progress = 100;
    status = 0;
    return retval = r;
}

struct job { int c, enc; char *i, *o, *p; };

static void *work(void *a)
{
    struct job *j = a;
    file(j->c, j->enc, j->i, j->o, j->p);
    free(j->i), free(j->o), free(j->p), free(j);
    return NULL;
}

static int spawn(int c, int enc, const char *i, const char *o, const char *p)
{
    struct job *j = malloc(sizeof *j);
    pthread_t t;
    *j = (struct job){c, enc, strdup(i), strdup(o), strdup(p)};
    begin();
    if (pthread_create(&t, NULL, work, j))
        return status = 0, -1;
    return pthread_detach(t);
}

static int str(int c, int enc, const char *s, char *d, const char *p)
{
    size_t n = strlen(s), m;
    char *b = strdup(s), *t;
    if (!enc)
        for (m = n /= 2; m--;)
            sscanf(s + 2 * m, "%2hhx", (unsigned char *)b + m);
    FILE *in = fmemopen(b, n, "r"), *out = open_memstream(&t, &m);
    int r = run(c, enc, in, out, p, 0);
    fclose(in);
    fclose(out);
    for (n = 0; n < m; n++)
        d += enc ? sprintf(d, "%02x", (unsigned char)t[n]) : (*d = t[n], 1);
    *d = 0;
    free(b), free(t);
    return r;
}

static int plain(int c, int enc, const char *i, const char *o, const char *p) { begin(); return file(c, enc, i, o, p); }

#define PAIR(pre, job, name, c) \
    int pre##Encrypt##name(const char *i, char *o, const char *p) { return job(c, 1, i, o, p); } \
    int pre##Decrypt##name(const char *i, char *o, const char *p) { return job(c, 0, i, o, p); }
PAIR(, plain, FileAES, 0)
PAIR(, plain, FileRC4, 2)
PAIR(New, spawn, FileAES, 0)
PAIR(New, spawn, FileAES_CTR, 1)
PAIR(New, spawn, FileRC4, 2)
PAIR(, str, StringAES, 0)
PAIR(, str, StringAES_CTR, 1)
PAIR(, str, StringRC4, 2)

int GetStatus(void) { return status && paused ? 2 : status; }
int GetProgress(void) { return progress; }
int GetReturnValue(void) { return retval; }
int PauseExecution(void) { paused = 1; return 0; }
int ResumeExecution(void) { paused = 0; return 0; }
int CancelExecution(void) { cancelled = 1; return 0; }
int SetProcessorPriority(int p) { return setpriority(PRIO_PROCESS, 0, -p); }

int PrintError(int v, char *t)
{
    static const char *m[] = {"Done", "Cannot open the input file", "Cannot create the output file",
                              "Wrong password or damaged data", "Cancelled"};
    strcpy(t, (unsigned)v < 5 ? m[v] : "Unknown error");
    return 0;
}

int Version(char *d) { strcpy(d, "1.0"); return 0; }
int About(void) { puts("rspencrypt_c stand-in: AES, AES-CTR and RC4 over OpenSSL"); return 0; }
