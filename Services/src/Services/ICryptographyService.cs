/*
 * Contract for computing an MD5 digest of a string, returned as text.
 */
namespace Services
{
    public interface ICryptographyService
    {
        string GetMD5(string data);
    }
}
