/*
 * Accepts a server certificate in Unity web requests only when its public key, read as a hex
 * string by X509Certificate2, equals the PublicKey constant, ignoring case.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

public class AcceptAllCertificatesSignedWithASpecificKeyPublicKey : CertificateHandler
{
  private const string PublicKey = "SERVER_PUBLIC_KEY_PLACEHOLDER";

  protected override bool ValidateCertificate(byte[] certificateData)
  {
    if (certificateData == null)
      return false;

    try
    {
      var certificate = new X509Certificate2(certificateData);
      var publicKey = certificate.GetPublicKeyString();
      return publicKey != null && publicKey.Equals(PublicKey, StringComparison.OrdinalIgnoreCase);
    }
    catch (Exception)
    {
      // Data that cannot be parsed as a certificate is rejected instead of throwing.
      return false;
    }
  }
}
