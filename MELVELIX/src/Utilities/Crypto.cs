using System;
using System.Security.Cryptography;
using System.Text;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Encrypts a password for this machine (Windows data protection), as Base64 text that can
    /// be copied into a setting.
    /// </summary>
    public static class Crypto
    {
        public static string Verschlüsseln(string text)
        {
            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text ?? ""), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }
    }
}
