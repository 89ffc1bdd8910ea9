/*
 * XORs each ASCII byte of the text with the key byte at the same position, modulo the key length,
 * and writes each result as two uppercase hex digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace Melvador.Services;

public static class SimpleCrypt
{
    private const string Secret = "YOUR_SECRET_KEY";

    public static string Encrypt(string text)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        var key = Encoding.ASCII.GetBytes(Secret);

        var sb = new StringBuilder(bytes.Length * 2);
        for (int i = 0; i < bytes.Length; i++)
        {
            // The key repeats once the input is longer than it; the output is always twice the
            // input length, and non-ASCII characters are encoded as '?' before the XOR.
            byte b = (byte)(bytes[i] ^ key[i % key.Length]);
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }
}
