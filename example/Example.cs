/*
 * Starts background AES encryption of args[0] into args[0].aes, prints progress until status is 0,
 * then the result message.
 */
#:project ../src/Encrypt.csproj
using System.Text;
using RSPEncrypt;

Encrypt.NewEncryptFileAES(args[0], args[0] + ".aes", args[1]);
while (Encrypt.GetStatus() != 0)
{
    Console.WriteLine(Encrypt.GetProgress() + "%");
    Thread.Sleep(10);
}
var text = new StringBuilder(256);
Encrypt.PrintError(Encrypt.GetReturnValue(), text);
Console.WriteLine(text);
