/*
 * Holds the process-wide sign-in state (token, user id and user details) and keeps it in a
 * UserToken.txt file in the entry assembly's folder. Each stored value is the Base64 form of its
 * UTF-8 bytes after Windows DPAPI protection under the current-user scope, so only the same
 * Windows account can read it back. ReadSession loads the two-line file, and SaveSession and
 * UpdateTokenFile write it. Migrate turns a one-line file, plus a protected user id passed in,
 * into the two-line layout. Trial-mode credentials come from AppPropertyService and are decoded
 * the same way.
 */
using System;

using Adobe.Libraries.UI.Models;
using System.Reflection;
using System.IO;using System.Security.Cryptography;
using System.Text;
namespace Adobe.Libraries.Models.Services.Impl
{


    /// <summary>
    /// Shared through Instance; the constructor is public, so an instance made directly holds its
    /// own state, apart from the singleton.
    /// </summary>
    public class AuthInfo
    {




        /// <summary>
        /// volatile so a thread that reads a non-null _instance also sees the fully built object in
        /// the double-checked lock below.
        /// </summary>
        private static volatile AuthInfo _instance;
        private static object _syncRoot = new Object();

        public AuthInfo()
        {
            UserInfo = new UserItem();
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from each creating one.
        /// </summary>
        public static AuthInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new AuthInfo();
                    }
                }

                return _instance;
            }
        }

        public string Token { get; set; }
        public string UserID { get; set; }
        public UserItem UserInfo { get; set; }

        /// <summary>
        /// Clears only the in-memory session; UserToken.txt is not touched.
        /// </summary>
        public void Reset()
        {
            Token = null;
            UserID = null;
            UserInfo = new UserItem();
        }

        /// <summary>
        /// Runs only when both trial-mode properties are non-empty; each is Base64-decoded,
        /// DPAPI-unprotected and read as UTF-8, and UserInfo is replaced by a blank UserItem.
        /// </summary>
        public void SetTrialModeUserIdAndToken()
        {
            if (AppPropertyService.Instance.TrialModeClientToken != "" && AppPropertyService.Instance.TrialModeUserId != "")
            {
                byte[] token = null;
                token = Unprotect(Convert.FromBase64String(AppPropertyService.Instance.TrialModeClientToken));
                Token = System.Text.Encoding.UTF8.GetString(token, 0, token.Length);

                token = Unprotect(Convert.FromBase64String(AppPropertyService.Instance.TrialModeUserId));
                UserID = System.Text.Encoding.UTF8.GetString(token, 0, token.Length);

                UserInfo = new UserItem();
            }
        }

        /// <summary>
        /// Same decoding as SetTrialModeUserIdAndToken but for the token alone; UserID and UserInfo
        /// keep their current values.
        /// </summary>
        public void SetTrialModeToken()
        {
            if (AppPropertyService.Instance.TrialModeClientToken != "")
            {
                byte[] token = null;
                token = Unprotect(Convert.FromBase64String(AppPropertyService.Instance.TrialModeClientToken));
                Token = System.Text.Encoding.UTF8.GetString(token, 0, token.Length);
            }
        }

        /// <summary>
        /// Upgrades a one-line token file: that line is the protected token and userId is the
        /// protected user id. After both are decoded, SaveSession rewrites the file as two lines. A
        /// file of any other length, or an empty userId, leaves everything unchanged.
        /// </summary>
        public void Migrate(string userId)
        {
            var executionAssemblyDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            var tokenFilePath = System.IO.Path.Combine(executionAssemblyDirectory, "UserToken.txt");

            string[] tokens = null;
            string tokenData = "";
            try
            {
                if (File.Exists(tokenFilePath))
                {
                    tokens = File.ReadAllLines(tokenFilePath);
                    if (userId != "" && tokens.Length == 1)
                    {
                        byte[] token = null;
                        byte[] user = null;

                        tokenData = tokens[0];
                        token = Unprotect(Convert.FromBase64String(tokenData));
                        Token = System.Text.Encoding.UTF8.GetString(token, 0, token.Length);
                        user = Unprotect(Convert.FromBase64String(userId));
                        UserID = System.Text.Encoding.UTF8.GetString(user, 0, user.Length);
                        SaveSession();
                    }
                }
            }
            catch (Exception)
            {
                // Bad Base64, a read error, or a null from Unprotect (GetString then throws on it)
                // ends here and wipes the in-memory session.
                this.Reset();
            }
        }

        /// <summary>
        /// Only a file of exactly two lines counts: line one is the token and line two the user id.
        /// With any other line count both stay empty and the trial-mode branch below may apply.
        /// </summary>
        public void ReadSession()
        {
            var executionAssemblyDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            var tokenFilePath = Path.Combine(executionAssemblyDirectory, @"UserToken.txt");

            string[] tokens = null;
            string token = "";
            string userId = "";

            try
            {
                if (File.Exists(tokenFilePath))
                {
                    tokens = File.ReadAllLines(tokenFilePath);
                    if (tokens.Length == 2)
                    {
                        token = tokens[0];
                        userId = tokens[1];
                     }
                }
            }
            catch (Exception)
            {
                // A read failure is handled like a missing file.
                token = "";
                userId = "";
            }

            byte[] decryptedToken = null;
            byte[] decryptedUserId = null;
            // A file that this Windows user can't decrypt is read as no saved session.
            if (token != "" && userId != "")
            {
                decryptedToken = Unprotect(Convert.FromBase64String(token));
                decryptedUserId = Unprotect(Convert.FromBase64String(userId));
                if (decryptedToken != null && decryptedUserId != null)
                {
                    Token = System.Text.Encoding.UTF8.GetString(decryptedToken, 0, decryptedToken.Length);
                    UserID = System.Text.Encoding.UTF8.GetString(decryptedUserId, 0, decryptedUserId.Length);
                }
            }
            else if(AppPropertyService.Instance.SessionType == SessionType.TM.ToString() && AppPropertyService.Instance.FBEnabled == false)
              {
                 // Reached only when no usable two-line file was found; for a session whose
                 // SessionType is "TM" and with FBEnabled false, the credentials come from the
                 // trial-mode properties.
                 decryptedToken = Unprotect(Convert.FromBase64String(AppPropertyService.Instance.TrialModeClientToken));
                 Token = System.Text.Encoding.UTF8.GetString(decryptedToken, 0, decryptedToken.Length);

                decryptedToken = Unprotect(Convert.FromBase64String(AppPropertyService.Instance.TrialModeUserId));
                UserID = System.Text.Encoding.UTF8.GetString(decryptedToken, 0, decryptedToken.Length);
            }
            
        }

        /// <summary>
        /// Writes only when both values are set, so a reset or half-filled session never overwrites
        /// the stored one.
        /// </summary>
        public void SaveSession()
        {
            if (Token != null && UserID != null)
                UpdateTokenFile(Token, UserID);
        }

        public void UpdateTokenFile(string token, string userid)
        {
            if (token == null || userid == null) return;
            string encToken = SaveStringInEncryptedFormat(token);
            string encUserID = SaveStringInEncryptedFormat(userid);

            var executionAssemblyDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            var tokenFilePath = Path.Combine(executionAssemblyDirectory, @"UserToken.txt");

            try
            {
                if (!File.Exists(tokenFilePath))
                {
                    File.Create(tokenFilePath).Dispose();
                }

                // Replaces the whole file with exactly the two lines ReadSession expects; a write
                // error is ignored and the in-memory session stays as it is.
                File.WriteAllLines(tokenFilePath, new[] { encToken, encUserID });
            }
            catch (Exception)
            { 
            
            }
        }

        /// <summary>
        /// UTF-8 bytes are DPAPI-protected and then Base64-encoded so each value fits on one line
        /// of the file; null or empty input gives an empty string.
        /// </summary>
        public string SaveStringInEncryptedFormat(string i_string)
        {
            string encS = "";
            
            if (!string.IsNullOrEmpty(i_string))
            {
                byte[] encrypted = Protect(ASCIIEncoding.UTF8.GetBytes(i_string));
                encS = Convert.ToBase64String(encrypted);
            }
            return encS;
        }

        #region TokenSecure

        static byte[] s_aditionalEntropy = new byte[] { 0, 0, 0, 0, 0 };
        
        /// <summary>
        /// DPAPI with CurrentUser scope ties the result to this Windows account; a
        /// CryptographicException returns null instead of throwing.
        /// </summary>
        private byte[] Protect(byte[] data)
        { 
            try 
            { 
                return ProtectedData.Protect(data, s_aditionalEntropy, DataProtectionScope.CurrentUser); 
            } 
            catch (CryptographicException) 
            { 
                return null; 
            } 
        }

        /// <summary>
        /// Reverses Protect; data from another account or damaged data raises
        /// CryptographicException and returns null, which ReadSession checks for.
        /// </summary>
        private byte[] Unprotect(byte[] data)
        { 
            try 
            { 
                return ProtectedData.Unprotect(data, s_aditionalEntropy, DataProtectionScope.CurrentUser); 
            } 
            catch (CryptographicException) 
            { 
                return null; 
            } 
        }

        #endregion
    
    }
}
