using System;
using System.IO;
using System.Text;
using RSPEncrypt;
using Xunit;
using F = System.Func<string, string, string, int>;

public class EncryptTests
{
    static string Tmp(string name) => Path.Combine(Path.GetTempPath(), "rspencrypt_" + name);

    static string Input(int size)
    {
        var data = new byte[size];
        Random.Shared.NextBytes(data);
        File.WriteAllBytes(Tmp("in"), data);
        return Tmp("in");
    }

    [Fact]
    public void FilesRoundTrip()
    {
        string input = Input(300000), enc = Tmp("enc"), dec = Tmp("dec");
        foreach (var (encrypt, decrypt) in new (F, F)[] { (Encrypt.EncryptFileAES, Encrypt.DecryptFileAES), (Encrypt.EncryptFileRC4, Encrypt.DecryptFileRC4) })
        {
            Assert.Equal(0, encrypt(input, enc, "secret"));
            Assert.NotEqual(File.ReadAllBytes(input), File.ReadAllBytes(enc));
            Assert.Equal(0, decrypt(enc, dec, "secret"));
            Assert.Equal(File.ReadAllBytes(input), File.ReadAllBytes(dec));
        }
    }

    [Fact]
    public void FileErrors()
    {
        var text = new StringBuilder(256);
        Assert.Equal(1, Encrypt.EncryptFileAES(Tmp("none"), Tmp("out"), "secret"));
        Encrypt.PrintError(1, text);
        Assert.Equal("Cannot open the input file", text.ToString());
        Assert.Equal(2, Encrypt.EncryptFileAES(Input(10), Tmp("none/out"), "secret"));
        File.WriteAllBytes(Tmp("short"), new byte[20]);
        Assert.Equal(3, Encrypt.DecryptFileAES(Tmp("short"), Tmp("out"), "secret"));
        Assert.False(File.Exists(Tmp("out")));
    }
}
