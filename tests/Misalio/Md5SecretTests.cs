/*
 * Checks that GetMD5 returns the lowercase hex MD5 digest of a string's UTF-8 bytes through the
 * CryptographyService installed in the static CryptographyExtension.Service.
 */
using global::Misalio;
using Services;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class Md5SecretTests
{
    [Theory]
    [InlineData("2026-12-13", "9ebf0b4052748b425384ed021a143203")]
    [InlineData("2026-12-1310001555-0100", "8300b2b6f7e98096cb884af90279412b")]
    public void SecretIsLowerCaseMd5HexOfUtf8Text(string text, string expected)
    {
        CryptographyExtension.Service = new CryptographyService();

        Assert.Equal(expected, text.GetMD5());
    }
}
