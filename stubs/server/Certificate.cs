// Part of the stand-in for the book-buyback web service: the HTTPS certificate for localhost it
// makes at its first start, and the CA bundle with which a client on this machine trusts it.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace MisalioServer;

public static class Certificate
{
    private const string SystemBundle = "/etc/ssl/certs/ca-certificates.crt";

    /// <summary>
    /// Loads state/server.pfx, or makes it; then writes state/ca-bundle.crt (the system CAs and
    /// this certificate) for SSL_CERT_FILE.
    /// </summary>
    public static X509Certificate2 LoadOrCreate(string stateFolder)
    {
        Directory.CreateDirectory(stateFolder);
        var pfx = Path.Combine(stateFolder, "server.pfx");
        if (!File.Exists(pfx))
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            names.AddIpAddress(IPAddress.IPv6Loopback);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            File.WriteAllBytes(pfx, made.Export(X509ContentType.Pfx));
        }
        var certificate = X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
        var pem = certificate.ExportCertificatePem();
        File.WriteAllText(Path.Combine(stateFolder, "server.crt"), pem + "\n");
        var system = File.Exists(SystemBundle) ? File.ReadAllText(SystemBundle) : "";
        File.WriteAllText(Path.Combine(stateFolder, "ca-bundle.crt"), system + "\n" + pem + "\n");
        return certificate;
    }
}
