/*
 * Static helpers for request signing, DES string encryption, random codes and display formatting.
 * A signed request takes a nonce from GetNonce and an HMAC-SHA256 over nonce, method, url and host
 * from Hmac or EncryptMac, and Authorization then wraps id, nonce and mac into one header value.
 * EncryptDES and DecryptDES work in pairs on a Base64 text form with ECB and PKCS7 padding, and
 * Generator makes an ASCII key string for them. The remaining methods turn seconds, counts and
 * byte sizes into short display strings, and they share no state.
 */
namespace PriviZo.Network
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public static class MathMethods
    {
        private static int rep;

        /// <summary>
        /// Selects the separators in CalTimeByType: COLON gives h:mm:ss style, and CHINESE puts a
        /// unit word after each part.
        /// </summary>
        public enum TIME_TYPE
        {
            COLON,
            CHINESE
        }

        /// <summary>
        /// Builds the MAC header value, so id a, nonce n and mac m give MAC
        /// id="a",nonce="n",mac="m". The values go in exactly as passed, with no escaping.
        /// </summary>
        public static string Authorization(string id, string _nonce, string _mac)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("MAC id=\"{0}\",nonce=\"{1}\",mac=\"{2}\"", id, _nonce, _mac);
            return builder.ToString();
        }

        public static string Base64Decode(Encoding encodeType, string result)
        {
            string str = string.Empty;
            // Malformed Base64 throws here, outside the try. Only a failure in character decoding
            // falls back to returning the input text unchanged.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                str = encodeType.GetString(bytes);
            }
            catch
            {
                str = result;
            }
            return str;
        }

        /// <summary>
        /// Formats a whole-second count as minutes and seconds, and adds hours only when there is
        /// at least one full hour. For example, 3725 gives 1:02:05 and 125 gives 2:05 in COLON
        /// mode.
        /// </summary>
        public static string CalTimeByType(int sec, TIME_TYPE type = TIME_TYPE.COLON)
        {
            TimeSpan span = new TimeSpan(0, 0, sec);
            string str = "";
            if (span.Hours > 0)
            {
                str = str + span.Hours + ((type == TIME_TYPE.COLON) ? ":" : "小时");
                // Minutes are padded to two digits only when an hour part comes before them, so 65
                // seconds stays 1:05.
                if (span.Minutes < 10)
                {
                    str = str + "0";
                }
            }
            str = str + span.Minutes + ((type == TIME_TYPE.COLON) ? ":" : "分钟");
            if (span.Seconds < 10)
            {
                str = str + "0";
            }
            return (str + span.Seconds + ((type == TIME_TYPE.COLON) ? "" : "秒"));
        }

        public static string DecryptDES(string a_strString, string a_strKey)
        {
            byte[] inputBuffer;
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            // The key is read as ASCII bytes and assigned before the try. A key whose byte length
            // DES rejects therefore throws to the caller instead of producing an empty string.
            byte[] bytes = Encoding.ASCII.GetBytes(a_strKey);
            provider.Key = bytes;
            provider.Mode = CipherMode.ECB;
            provider.Padding = PaddingMode.PKCS7;
            ICryptoTransform transform = provider.CreateDecryptor();
            string str = "";
            // Bad Base64, a wrong key or bad padding all end up here, and the result stays an
            // empty string.
            try
            {
                inputBuffer = Convert.FromBase64String(a_strString);
                str = Encoding.ASCII.GetString(transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length));
            }
            catch (Exception)
            {
            }
            return str;
        }

        public static string EncryptDES(string a_strString, string a_strKey)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            // Key and plaintext use the default encoding here, while DecryptDES reads both key and
            // output as ASCII. A round trip gives back the same text when the key and the text are
            // ASCII.
            provider.Key = Encoding.Default.GetBytes(a_strKey);
            provider.Mode = CipherMode.ECB;
            provider.Padding = PaddingMode.PKCS7;
            ICryptoTransform transform = provider.CreateEncryptor();
            byte[] inputBuffer = Encoding.Default.GetBytes(a_strString);
            return Convert.ToBase64String(transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length));
        }

        /// <summary>
        /// Produces the same signature as hash_hmac, Base64-encoded. The method name is used
        /// exactly as passed, whereas Hmac uppercases it.
        /// </summary>
        public static string EncryptMac(string key, string host, string url, string nonce, string methodname = "")
        {
            return Convert.ToBase64String(hash_hmac(key, host, url, nonce, methodname));
        }

        /// <summary>
        /// Returns codeCount characters, each a digit or an uppercase letter. A count of zero or
        /// less returns an empty string.
        /// </summary>
        public static string GenerateCheckCode(int codeCount)
        {
            string str = string.Empty;
            rep++;
            RandomNumberGenerator random = RandomNumberGenerator.Create();
            for (int i = 0; i < codeCount; i++)
            {
                char ch;
                int randomValue = NextRandom(random);
                // The parity of the value picks the character class. For example, 24 is even and
                // gives '0'+4 = '4', while 37 is odd and gives 'A'+37%26 = 'A'+11 = 'L'.
                if ((randomValue % 2) == 0)
                {
                    ch = (char) (0x30 + ((ushort) (randomValue % 10)));
                }
                else
                {
                    ch = (char) (0x41 + ((ushort) (randomValue % 0x1a)));
                }
                str = str + ch.ToString();
            }
            return str;
        }

        private static int NextRandom(RandomNumberGenerator random)
        {
            byte[] buffer = new byte[4];
            random.GetBytes(buffer);
            // Clearing the sign bit keeps the value non-negative, so the modulo steps in
            // GenerateCheckCode never give a negative offset.
            return BitConverter.ToInt32(buffer, 0) & 0x7fffffff;
        }

        /// <summary>
        /// Produces a random DES key as an 8-character ASCII string for use with EncryptDES and
        /// DecryptDES.
        /// </summary>
        public static void Generator(out string key)
        {
            DESCryptoServiceProvider provider = (DESCryptoServiceProvider) DES.Create();
            byte[] keyBytes = provider.Key;
            for (int i = 0; i < keyBytes.Length; i++)
            {
                // Clearing each top bit keeps every byte within 0 to 127. ASCII decoding then maps
                // each byte to exactly one character, and DecryptDES gets the same bytes back from
                // the string.
                keyBytes[i] &= 0x7f;
            }
            key = Encoding.ASCII.GetString(keyBytes);
        }

        public static string GetNonce()
        {
            // This is 1 Jan 1970 shifted into the local time zone, so the difference below is
            // counted from that local moment.
            DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(0x7b2, 1, 1));
            // Converting the current time to a string and parsing it back drops the fraction of
            // the second in the general format. The tick difference therefore ends in seven zeros.
            DateTime time2 = DateTime.Parse(DateTime.Now.ToString());
            TimeSpan span = time2.Subtract(time);
            string str = span.Ticks.ToString();
            // One second is ten million ticks, so cutting seven digits leaves whole seconds, and
            // appending the current milliseconds gives a millisecond count. For example, seconds
            // 1700000000 and 42 ms give 1700000000042, followed by a colon and 8 random
            // characters.
            str = str.Substring(0, str.Length - 7) + DateTime.Now.ToString("fff");
            return (str + ":" + GenerateCheckCode(8));
        }

        /// <summary>
        /// Shortens large counts. Values of 100,000,000 and up are divided by that amount, and
        /// values of 10,000 and up by ten thousand, each rounded to one decimal with its unit
        /// suffix. For example, 123456 becomes 12.3 with the ten-thousand suffix, while 9999 is
        /// returned as is.
        /// </summary>
        public static string GetUseContFormat(int useCount)
        {
            if (useCount >= 0x5f5e100)
            {
                return (Math.Round((float)(useCount / 1E+08f), 1) + "亿");
            }
            if (useCount >= 0x2710)
            {
                return (Math.Round((float)(useCount / 10000f), 1) + "万");
            }
            return useCount.ToString();
        }

        public static string Hmac(string key, string nonce, string httpMethod, string url, string host)
        {
            // The signed text is the nonce, the uppercased method, the url and the host, each
            // followed by a newline. This is the same layout that hash_hmac builds.
            string content = string.Format("{0}\n{1}\n{2}\n{3}\n", new object[] { nonce, httpMethod.ToUpper(), url, host });
            return Hmac(key, content);
        }

        public static string Hmac(string key, string content)
        {
            // ISO-8859-1 maps each character below 256 to a single byte, so the key and content
            // bytes follow the string's characters directly.
            Encoding encoding = Encoding.GetEncoding("ISO-8859-1");
            return Convert.ToBase64String(new HMACSHA256(encoding.GetBytes(key)).ComputeHash(encoding.GetBytes(content)));
        }

        /// <summary>
        /// Divides by 1024 until the value drops below one unit. For example, 5,500,000 becomes
        /// about 5.25 at the MB step and prints as 5.2MB, while 2048 prints as 2KB.
        /// </summary>
        public static string HumanReadableFilesize(double size)
        {
            string[] strArray = new string[] { "B", "KB", "MB", "GB", "TB", "PB" };
            float unitSize = 1024f;
            int index = 0;
            while (size >= unitSize)
            {
                size /= unitSize;
                index++;
            }
            // One decimal is kept only from MB upward and only below 10. Bytes, KB and values of
            // 10 or more are rounded to whole numbers.
            if ((index >= 2) && (Math.Round(size, 1) < 10.0))
            {
                return (Math.Round(size, 1) + strArray[index]);
            }
            return (Math.Round(size) + strArray[index]);
        }

        /// <summary>
        /// Computes HMAC-SHA256 over nonce, method name, url and host joined by newlines, with the
        /// key and text encoded as ASCII. EncryptMac Base64-encodes this result.
        /// </summary>
        public static byte[] hash_hmac(string key, string host, string url, string nonce, string methodname)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] bytes = encoding.GetBytes(key);
            string s = nonce + "\n" + methodname + "\n" + url + "\n" + host + "\n";
            byte[] buffer2 = encoding.GetBytes(s);
            using (HMACSHA256 hmacsha = new HMACSHA256(bytes))
            {
                return hmacsha.ComputeHash(buffer2);
            }
        }
    }
}
