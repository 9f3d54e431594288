/*
 * Tests the RSPEncrypt API: file round trips for AES and RC4, string round trips for three
 * ciphers, error codes with their messages, and background jobs that are paused, resumed and
 * cancelled. Every test reads the zero-filled file "in" written once by the static constructor.
 */
using System.Text;
using Xunit;
using static RSPEncrypt.Encrypt;
using F = System.Func<string, string, string, int>;
using S = System.Func<string, System.Text.StringBuilder, string, int>;

public class EncryptTests
{
    static EncryptTests() => File.WriteAllBytes("in", new byte[40000000]);

    /// <summary>
    /// Polls up to 500 times at 10 ms, about five seconds, and never fails itself; later assertions
    /// catch a job that did not finish.
    /// </summary>
    static void Wait() { for (int i = 0; i < 500 && GetStatus() != 0; i++) Thread.Sleep(10); }

    [Fact]
    public void FilesRoundTrip()
    {
        // Each pass overwrites "enc" and "dec", so the two ciphers share file names without
        // interfering.
        foreach (var (encrypt, decrypt) in new (F, F)[] { (EncryptFileAES, DecryptFileAES), (EncryptFileRC4, DecryptFileRC4) })
        {
            Assert.Equal(0, encrypt("in", "enc", "pw"));
            Assert.NotEqual(File.ReadAllBytes("in"), File.ReadAllBytes("enc"));
            Assert.Equal(0, decrypt("enc", "dec", "pw"));
            Assert.Equal(File.ReadAllBytes("in"), File.ReadAllBytes("dec"));
        }
    }

    [Fact]
    public void FileErrors()
    {
        var text = new StringBuilder(256);
        Assert.Equal(1, EncryptFileAES("none", "out", "pw"));
        PrintError(1, text);
        Assert.Equal("Cannot open the input file", text.ToString());
        // Code 2 comes from an output path whose directory does not exist.
        Assert.Equal(2, EncryptFileAES("in", "none/out", "pw"));
        File.WriteAllBytes("short", new byte[20]);
        // A 20-byte file is too short to decrypt, giving code 3 with no output left behind.
        Assert.Equal(3, DecryptFileAES("short", "out", "pw"));
        Assert.False(File.Exists("out"));
    }

    [Fact]
    public void JobsPauseResumeAndCancel()
    {
        NewEncryptFileAES_CTR("in", "job", "pw");
        PauseExecution();
        Thread.Sleep(100);
        int progress = GetProgress();
        // Status 2 is the paused state; the later check shows progress stays frozen while paused.
        Assert.Equal(2, GetStatus());
        Thread.Sleep(200);
        Assert.Equal(progress, GetProgress());
        ResumeExecution();
        Wait();
        Assert.Equal(100, GetProgress());
        Assert.Equal(0, GetReturnValue());
        NewDecryptFileAES_CTR("job", "dec", "pw");
        Wait();
        Assert.Equal(File.ReadAllBytes("in"), File.ReadAllBytes("dec"));

        NewEncryptFileRC4("in", "job", "pw");
        PauseExecution();
        Thread.Sleep(100);
        CancelExecution();
        Wait();
        // A cancelled job returns 4 and deletes its partial output file.
        Assert.Equal(4, GetReturnValue());
        Assert.False(File.Exists("job"));
    }

    [Fact]
    public void StringsRoundTrip()
    {
        StringBuilder enc = new(100), dec = new(100);
        foreach (var (encrypt, decrypt) in new (S, S)[] { (EncryptStringAES_CTR, DecryptStringAES_CTR), (EncryptStringRC4, DecryptStringRC4), (EncryptStringAES, DecryptStringAES) })
        {
            Assert.Equal(0, encrypt("plain text", enc, "pw"));
            Assert.NotEqual("plain text", enc.ToString());
            Assert.Equal(0, decrypt(enc.ToString(), dec, "pw"));
            Assert.Equal("plain text", dec.ToString());
        }
        // Cutting the AES ciphertext to 40 characters makes decryption fail with code 3.
        Assert.Equal(3, DecryptStringAES(enc.ToString()[..40], dec, "pw"));
    }
}
