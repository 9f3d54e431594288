/* Stand-in for rspencrypt_c.dll, the native library behind src/Encrypt.cs: its functions over OpenSSL's libcrypto. */
#include <openssl/evp.h>
#include <openssl/provider.h>
#include <openssl/rand.h>
#include <openssl/sha.h>
#include <stdio.h>
#include <string.h>

static volatile int status, progress, retval, paused, cancelled;

__attribute__((constructor)) static void load(void)
{
    OSSL_PROVIDER_load(NULL, "legacy");
    OSSL_PROVIDER_load(NULL, "default");
}

/* Runs cipher c (0 AES, 1 AES_CTR, 2 RC4) from in to out; a file job passes its size to follow and steer it. */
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
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) {
        EVP_CipherUpdate(x, ob, &m, buf, n);
        fwrite(ob, 1, m, out);
        if (size)
            progress = ftell(in) * 100 / size;
    }
    if (!(r = EVP_CipherFinal_ex(x, ob, &m) ? 0 : 3))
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

#define FILE_JOB(name, c, enc) \
    int name(const char *i, const char *o, const char *p) { begin(); return file(c, enc, i, o, p); }
FILE_JOB(EncryptFileAES, 0, 1)
FILE_JOB(DecryptFileAES, 0, 0)
FILE_JOB(EncryptFileRC4, 2, 1)
FILE_JOB(DecryptFileRC4, 2, 0)

int GetStatus(void) { return status; }
int GetProgress(void) { return progress; }
int GetReturnValue(void) { return retval; }

int PrintError(int v, char *t)
{
    static const char *m[] = {"Done", "Cannot open the input file", "Cannot create the output file",
                              "Wrong password or damaged data", "Cancelled"};
    strcpy(t, (unsigned)v < 5 ? m[v] : "Unknown error");
    return 0;
}

int Version(char *d) { strcpy(d, "1.0"); return 0; }
int About(void) { puts("rspencrypt_c stand-in: AES-256-CBC, AES-256-CTR and RC4 over OpenSSL's libcrypto"); return 0; }
