/*
 * Holds the pipe name and encryption key that client and server both read, giving one pipe name
 * per OS user.
 */
using System;
using System.Text.RegularExpressions;

namespace WelraVia
{
    class PipeCredential
    {
        private const string PipeNameSuffix = "6888e7ddc05c4c85aa8de06d17f38fa8";

        static string CreatePipeName()
        {
            string sanitizedUserName = Environment.UserName.Replace(":", string.Empty);
            // For example, the user name "dev (test)" becomes "devtest" followed by the suffix.
            return Regex.Replace(sanitizedUserName + PipeNameSuffix, "(\\s+|@|&|'|\\(|\\)|<|>|#|:|!|\\$|%)", string.Empty);
        }

        internal static string PipeName { get; } = CreatePipeName();

        internal const string EncryptionKey = "REPLACE_WITH_32_CHARACTER_KEY_00";
    }
}
