/*
 * Builds a random string of the requested length. Each character is drawn independently and
 * uniformly from the 67 characters of AllowedChars through RandomNumberGenerator.GetInt32, whose
 * upper bound is exclusive. Repeated characters are possible, and a length of zero or less throws
 * ArgumentException.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Prireto.Common.Core.Utils
{
    public static class PasswordHelper
    {
        private const string AllowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789^!()*";

        public static string Generate(int length)
        {
            if (length <= 0)
            {
                throw new ArgumentException("Password length must be greater than zero.");
            }

            var passwordBuilder = new StringBuilder();

            for (int i = 0; i < length; i++)
            {
                var index = RandomNumberGenerator.GetInt32(0, AllowedChars.Length);
                char character = AllowedChars[index];

                passwordBuilder.Append(character);
            }


            return passwordBuilder.ToString();
        }
    }
}
