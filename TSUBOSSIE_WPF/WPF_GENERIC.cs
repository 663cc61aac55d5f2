/*
 * WPF-side helpers for design-mode detection, opening a URL, persistent RSA key pairs, and the
 * license screens and key check. The licence flow shows an order code built from the PC id and
 * labels the key input. It then verifies an entered key or URL against an RSA public key and
 * returns the day count the key carries. Every label and error takes its language from
 * languagestring.str at the time of the call.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TSUBOSSIE_NETstandard;

namespace TSUBOSSIE_WPF
{
    public static class WPF_GENERIC
    {
        public static class BOOL
        {
            /// <summary>
            /// 起動したプログラムの中ならtrue、XAMLデザイナーの中ならfalse
            /// </summary>
            public static bool E_START()
            {
                // A throwaway DependencyObject is enough to read the design-mode flag, which the
                // XAML designer sets and a running program does not.
                return !DesignerProperties.GetIsInDesignMode(new DependencyObject());
            }
        }

        public static class VOID
        {
            /// <summary>
            /// ストアのページを既定のアプリで開く
            /// </summary>
            public static void UWP_induction(string url)
            {
                // The string goes straight to Process.Start, so what opens depends on how the
                // system handles that URL.
                System.Diagnostics.Process.Start(url);
            }
        }

        public static class STRING
        {
            public static class RSA
            {
                /// <summary>
                /// コンテナに保存されたRSAの鍵をXMLで返す。同じコンテナ名なら同じ鍵
                /// </summary>
                public static string CreateKey(string container, bool includePrivate)
                {
                    CspParameters parameters = new CspParameters();
                    parameters.KeyContainerName = container;
                    // With a named container the key lives in the machine's key store. The first
                    // call creates a 2048-bit key, and later calls with the same name load the
                    // stored key, which is why results repeat.
                    using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048, parameters))
                    {
                        // Passing includePrivate as true adds the private parameters to the XML;
                        // false gives only modulus and exponent.
                        return rsa.ToXmlString(includePrivate);
                    }
                }
            }
        }

        public static class LICENCE
        {
            /// <summary>
            /// 注文コード(PCidと鍵のBase64)を表示する
            /// </summary>
            public static void Screen_CreateOrdercode(StackPanel panel, string opensecretkey, string publickey, string PCid)
            {
                languagestring message = new languagestring();
                message.Japanese = "ライセンスキーを入手するには、次の注文コードを送ってください。";
                message.ChineseSimplified = "要获取许可证密钥，请发送以下订单代码。";
                message.ChineseTraditional = "要取得授權金鑰，請傳送以下訂單代碼。";
                message.English = "To get a license key, send the following order code.";
                message.Spain = "Para obtener una clave de licencia, envíe el siguiente código de pedido.";
                TextBox ordercode = new TextBox();
                // The box is read-only but still a TextBox, so the user can select and copy the
                // code.
                ordercode.IsReadOnly = true;
                ordercode.TextWrapping = TextWrapping.Wrap;
                // The order code is the UTF-8 text PCid, a line break and opensecretkey, encoded
                // as Base64.
                ordercode.Text = Convert.ToBase64String(Encoding.UTF8.GetBytes(PCid + "\n" + opensecretkey));
                // Clearing first means repeated calls replace the screen instead of adding to it.
                panel.Children.Clear();
                panel.Children.Add(new TextBlock { Text = message.str(), TextWrapping = TextWrapping.Wrap });
                panel.Children.Add(ordercode);
            }
            /// <summary>
            /// ライセンスキー入力欄の説明とボタンの文字を表示する
            /// </summary>
            public static void Screen_InputLicensekey(StackPanel panel, TextBox input, Button button)
            {
                languagestring message = new languagestring();
                message.Japanese = "ライセンスキーまたはライセンスURLを入力してください。";
                message.ChineseSimplified = "请输入许可证密钥或许可证URL。";
                message.ChineseTraditional = "請輸入授權金鑰或授權URL。";
                message.English = "Enter the license key or the license URL.";
                message.Spain = "Introduzca la clave de licencia o la URL de licencia.";
                // The input box must already be a child of panel; otherwise IndexOf gives -1 and
                // Insert throws. Each call inserts one more label above the box.
                panel.Children.Insert(panel.Children.IndexOf(input), new TextBlock { Text = message.str(), TextWrapping = TextWrapping.Wrap });
                message = new languagestring();
                message.Japanese = "入力";
                message.ChineseSimplified = "确定";
                message.ChineseTraditional = "確定";
                message.English = "Enter";
                message.Spain = "Introducir";
                button.Content = message.str();
            }
            /// <summary>
            /// ライセンスキー(またはそれを含むURL)を検証して日数を返す。無効なら例外
            /// </summary>
            public static int licensekeyURL_or_licensekey_TO_usedays(string licensekeyURL_or_licensekey, string publickey, string PCid)
            {
                try
                {
                    string licensekey = licensekeyURL_or_licensekey.Trim();
                    Uri url;
                    // A plain key is not an absolute URI, so only URL input goes through query
                    // parsing. The check Query.Length > 1 skips a bare "?".
                    if (Uri.TryCreate(licensekey, UriKind.Absolute, out url) && url.Query.Length > 1)
                    {
                        // Takes the first licensekey= parameter and unescapes it; for example,
                        // "?licensekey=a%2Bb&c=1" yields "a+b". If there is no such parameter,
                        // First throws and the key counts as invalid.
                        licensekey = url.Query.Substring(1).Split('&').Where(part => part.StartsWith("licensekey="))
                            .Select(part => Uri.UnescapeDataString(part.Substring("licensekey=".Length))).First();
                    }
                    // A key is Base64 data, a dot, then a Base64 RSA signature. Input with no dot
                    // fails at parts[1].
                    string[] parts = licensekey.Split('.');
                    byte[] data = Convert.FromBase64String(parts[0]);
                    byte[] signature = Convert.FromBase64String(parts[1]);
                    bool verified;
                    using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                    {
                        rsa.FromXmlString(publickey);
                        // The part count is tested first, so a key with extra dots is rejected
                        // without verifying. VerifyData checks a SHA-256 PKCS#1 signature over the
                        // raw data bytes.
                        verified = parts.Length == 2 && rsa.VerifyData(data, "SHA256", signature);
                    }
                    // The signed data must be exactly two lines, the PC id and a day count. For
                    // example, signed data "PC\n30" returns 30 when PCid is "PC".
                    string[] lines = Encoding.UTF8.GetString(data).Split('\n');
                    if (verified && lines.Length == 2 && lines[0] == PCid)
                    {
                        return int.Parse(lines[1]);
                    }
                }
                catch
                {
                }
                // Any failure above ends here with one localized message. This includes bad
                // Base64, an unusable public key XML, null input or a non-numeric day count.
                languagestring message = new languagestring();
                message.Japanese = "このライセンスキーは無効です。";
                message.ChineseSimplified = "此许可证密钥无效。";
                message.ChineseTraditional = "此授權金鑰無效。";
                message.English = "This license key is not valid.";
                message.Spain = "Esta clave de licencia no es válida.";
                throw new Exception(message.str());
            }
        }
    }
}
