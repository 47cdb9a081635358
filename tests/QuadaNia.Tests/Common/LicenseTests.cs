/*
 * Checks that CryptoUtils refuses any licence that cannot be verified. Every row is built against
 * a public key whose private half no one has, so nothing can be signed for it. Both the parse and
 * the validity check must refuse.
 */
using System.Security.Cryptography;
using QuadaNia.Crypto;

namespace QuadaNia.Tests.Common;

public class LicenseTests
{
    /// <summary>
    /// A well-formed public key that nobody holds the private half of: only refusals can come of it.
    /// </summary>
    private static string UnheldPublicKey()
    {
        // A random 256-byte (2048-bit) modulus has its top bit set so it keeps full length. Its
        // low bit is set so it is odd. The exponent bytes 1, 0, 1 give 65537.
        var modulus = RandomNumberGenerator.GetBytes(256);
        modulus[0] |= 0x80;
        modulus[^1] |= 1;
        using var rsa = RSA.Create();
        rsa.ImportParameters(new RSAParameters { Modulus = modulus, Exponent = new byte[] { 1, 0, 1 } });
        return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
    }

    /// <summary>
    /// Each row breaks one thing: no licence, no key, a key that is not base64, bytes that are no
    /// key, a signature that is not base64, four fields, six fields, and a well-formed but random
    /// signature. The renewal year 2099 keeps the date from being the reason for refusal.
    /// </summary>
    public static TheoryData<string?, string?> Refused()
    {
        var publicKey = UnheldPublicKey();
        var fields = "2099-01-01;" + Guid.NewGuid() + ";" + Guid.NewGuid() + ";https://portal.invalid/api/";
        return new TheoryData<string?, string?>
        {
            { null, publicKey },
            { fields + ";" + Convert.ToBase64String(new byte[256]), null },
            { fields + ";" + Convert.ToBase64String(new byte[256]), "not base64!" },
            { fields + ";" + Convert.ToBase64String(new byte[256]), Convert.ToBase64String(new byte[] { 1, 2, 3 }) },
            { fields + ";not base64!", publicKey },
            { fields, publicKey },
            { fields + ";extra;" + Convert.ToBase64String(new byte[256]), publicKey },
            { fields + ";" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(256)), publicKey },
        };
    }

    [Theory]
    [MemberData(nameof(Refused))]
    public void LicenseIsRefusedUnlessItsSignatureVerifies(string? license, string? publicKey)
    {
        // Validate is checked as well, because it goes through GetLicense and must refuse the same
        // input.
        Assert.Null(CryptoUtils.GetLicense(license, publicKey));
        Assert.False(CryptoUtils.Validate(license, publicKey));
    }
}
