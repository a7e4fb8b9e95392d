using System;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Answers Game's LicenseCheck message: asks the licensing service and fails the check on every
/// answer but a licensed one whose signed data verifies against the app's public key.
/// </summary>
public class LicenseVerifier : MonoBehaviour
{
    public string packageName;
    // Base64 public key of the app, read with RSA.SimpleParseASN1.
    public string publicKey;

    void LicenseCheck()
    {
        LicensingService.CheckLicense(packageName, UnityEngine.Random.Range(0, int.MaxValue), Answer);
    }

    void Answer(int responseCode, string signedData, string signature)
    {
        if (responseCode == LicensingService.Licensed && Verify(signedData, signature)) { return; }
        GetComponent<Game>().LVLFail();
    }

    bool Verify(string signedData, string signature)
    {
        if (string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(signature)) { return false; }
        byte[] modulus = null, exponent = null;
        RSA.SimpleParseASN1(publicKey, ref modulus, ref exponent);
        // The INTEGER's leading zero byte is a sign byte, not part of the modulus.
        modulus = modulus.SkipWhile(b => b == 0).ToArray();
        using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
        {
            rsa.ImportParameters(new System.Security.Cryptography.RSAParameters { Modulus = modulus, Exponent = exponent });
            return rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), "SHA1", Convert.FromBase64String(signature));
        }
    }
}
