// Stand-in for the app store's licensing service, which can't be reached here: it answers every
// check with "not licensed" and no signed data, and nothing can make it answer otherwise.
using System;

public static class LicensingService
{
    public const int Licensed = 0, NotLicensed = 1;

    /// <summary>Asks whether this install is licensed; the answer comes as (response code, signed data, signature).</summary>
    public static void CheckLicense(string packageName, int nonce, Action<int, string, string> answer)
    {
        answer(NotLicensed, "", "");
    }
}
