using System;
using System.Security.Cryptography;
using System.Text;
using Autofac;

namespace RallaTor.Scripts.Core.Coder
{
    /// <summary>
    /// Protects the text for the current user of this machine (the system's data protection), so
    /// Login.dat never holds a password in plain text; text that cannot be decoded gives an empty
    /// password.
    /// </summary>
    [Register(Singleton = true)]
    public class UserCoder : ICoder
    {
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("RallaTor.Login");

        public string Encode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), Entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public string Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), Entropy, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
