/*
 * Shared helpers for strings, dates and random numbers: hashing, passphrase-based encryption,
 * picking an unused character, localized license messages, strict date parsing and a shared random
 * source. The private sha256 helper produces the public hash, turns the passphrase into the AES
 * key and, with a "MAC" prefix, into a separate HMAC key inside mac. EncryptString and
 * DecryptString must be used as a pair with the same key string, because the payload is the IV,
 * then the ciphertext, then a 32-byte HMAC over both. The random source is one static instance
 * guarded by a lock.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TSUBOSSIE_NETstandard
{
    public static class GENERIC
    {
        public static class STRING
        {
            /// <summary>
            /// 文字列のハッシュ(UTF-8のSHA-256を16進数で)を返す
            /// </summary>
            public static string textTOhash(string text)
            {
                // BitConverter gives uppercase byte pairs joined by dashes; removing the dashes
                // leaves 64 uppercase hex characters for the 32-byte digest.
                return BitConverter.ToString(sha256(text)).Replace("-", "");
            }
            private static byte[] sha256(string text)
            {
                using (SHA256 sha = SHA256.Create())
                {
                    return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                }
            }
            /// <summary>
            /// AESで暗号化し、IV・暗号文・HMACをBase64で返す
            /// </summary>
            public static string EncryptString(string text, string key)
            {
                using (Aes aes = Aes.Create())
                {
                    // A passphrase of any length is hashed to exactly 32 bytes, so AES runs with a
                    // 256-bit key.
                    aes.Key = sha256(key);
                    // A fresh random IV on each call means encrypting the same text twice gives
                    // different output.
                    aes.GenerateIV();
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] body;
                    using (ICryptoTransform transform = aes.CreateEncryptor())
                    {
                        // The 16-byte IV goes in front of the ciphertext so DecryptString can read
                        // it back from the first 16 bytes.
                        body = aes.IV.Concat(transform.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                    }
                    // The HMAC covers both IV and ciphertext, so a change to either fails the
                    // check before any decryption is tried.
                    return Convert.ToBase64String(body.Concat(mac(key, body)).ToArray());
                }
            }
            /// <summary>
            /// EncryptStringの逆。そのkeyで作られていない文字列は例外になる
            /// </summary>
            public static string DecryptString(string text, string key)
            {
                byte[] all = Convert.FromBase64String(text);
                // The last 32 bytes are the HMAC. If the input is shorter than 32 bytes, the count
                // is negative and Take returns nothing, which the length check below rejects.
                byte[] body = all.Take(all.Length - 32).ToArray();
                // Requiring 32 body bytes ensures a 16-byte IV plus at least one AES block. The
                // MAC is checked first, so a wrong key or altered text throws here rather than
                // inside the decryptor.
                if (body.Length < 32 || !mac(key, body).SequenceEqual(all.Skip(body.Length)))
                {
                    throw new CryptographicException("not encrypted with this key");
                }
                using (Aes aes = Aes.Create())
                {
                    aes.Key = sha256(key);
                    aes.IV = body.Take(16).ToArray();
                    using (ICryptoTransform transform = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(transform.TransformFinalBlock(body, 16, body.Length - 16));
                    }
                }
            }
            private static byte[] mac(string key, byte[] body)
            {
                // The "MAC" prefix keeps the HMAC key different from the AES key, although both
                // come from the same passphrase.
                using (HMACSHA256 hmac = new HMACSHA256(sha256("MAC" + key)))
                {
                    return hmac.ComputeHash(body);
                }
            }
            /// <summary>
            /// 文字列の中に無い文字を一つ返す
            /// </summary>
            public static char notHASstring(string text)
            {
                // Candidates rise from '!' in code-point order; for example, "!\"x" skips '!' and
                // '"' and returns '#'.
                char c = '!';
                while (text.IndexOf(c) >= 0)
                {
                    c++;
                }
                return c;
            }

            public static class LANGUAGE
            {
                public static languagestring ライセンスキー注文()
                {
                    languagestring val = new languagestring();
                    val.Japanese = "ライセンスキー注文";
                    val.ChineseSimplified = "订购许可证密钥";
                    val.ChineseTraditional = "訂購授權金鑰";
                    val.English = "Order a license key";
                    val.Spain = "Pedir una clave de licencia";
                    return val;
                }
                public static languagestring このライセンスキーは既に使用されています()
                {
                    languagestring val = new languagestring();
                    val.Japanese = "このライセンスキーは既に使用されています";
                    val.ChineseSimplified = "此许可证密钥已被使用";
                    val.ChineseTraditional = "此授權金鑰已被使用";
                    val.English = "This license key has already been used";
                    val.Spain = "Esta clave de licencia ya se ha utilizado";
                    return val;
                }
                public static languagestring ライセンスキーの有効期限はXまでです(DateTime X)
                {
                    languagestring val = new languagestring();
                    // Concatenation formats X with the current culture's default DateTime format,
                    // so the date text follows the machine's settings, not the chosen language.
                    val.Japanese = "ライセンスキーの有効期限は" + X + "までです";
                    val.ChineseSimplified = "许可证密钥的有效期至" + X;
                    val.ChineseTraditional = "授權金鑰的有效期限至" + X;
                    val.English = "The license key is valid until " + X;
                    val.Spain = "La clave de licencia es válida hasta " + X;
                    return val;
                }
            }
        }

        public static class DATETIME
        {
            /// <summary>
            /// yyyyMMdd または yyyyMMddHHmmss の数字を日時にする。それ以外は例外になる
            /// </summary>
            public static DateTime eightnumberTOdatetime(string text)
            {
                // Only exactly 8 or 14 digits match. DateTimeStyles.None allows no surrounding
                // spaces, and InvariantCulture keeps parsing independent of user settings.
                return DateTime.ParseExact(text, new string[] { "yyyyMMdd", "yyyyMMddHHmmss" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
        }

        public static class DOUBLE
        {
            private static readonly Random random = new Random();
            /// <summary>
            /// 0以上1未満の乱数
            /// </summary>
            public static double random0to1()
            {
                // Random is not thread-safe, so calls from several threads are serialized on the
                // shared instance.
                lock (random)
                {
                    return random.NextDouble();
                }
            }
        }
    }
}
