/*
 * Checks that AuthInfo stores a session token as DPAPI-protected Base64 rather than as plain
 * Base64, and that decrypting it under the current user gives the token back. An empty token is
 * stored as an empty string rather than encrypted.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;
using Adobe.Libraries.Models.Services.Impl;
using Xunit;

namespace ACE.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void SessionTokenIsKeptEncryptedForTheCurrentUser()
        {
            // AuthInfo's constructor builds a UserItem, a WPF type; the session rules run without it.
            var auth = (AuthInfo)FormatterServices.GetUninitializedObject(typeof(AuthInfo));
            string saved = auth.SaveStringInEncryptedFormat("secret-token");
            Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes("secret-token")), saved);
            // A successful Unprotect in CurrentUser scope shows the data was protected for this
            // user.
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(saved), new byte[5], DataProtectionScope.CurrentUser);
            Assert.Equal("secret-token", Encoding.UTF8.GetString(plain));
            Assert.Equal("", auth.SaveStringInEncryptedFormat(""));
        }
    }
}
