/*
 * Keeps licence and device state in the current user's registry through SETTING. SETTING stores
 * each value under a name derived from its key and encrypts the value with another key-derived
 * string, so callers work only with plain key and value strings. license_lastday, license_usedkeys
 * and PCid each read one setting, write it when it is missing or must change, then read it back
 * through SETTING. The value they return is therefore the one that was actually stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Resources;
using TSUBOSSIE_NETstandard;
using GENERIC = TSUBOSSIE_NETstandard.GENERIC;
using STRING = TSUBOSSIE_NETstandard.GENERIC.STRING;
using DATETIME = TSUBOSSIE_NETstandard.GENERIC.DATETIME;

namespace _６分間Walker_WPF__20190317__
{
    class InterstitialAd
    {
        public InterstitialAd()
        {
        }
    }
    public static class IN_GENERIC
    {
        /// <summary>
        /// ライセンスキーの最終日を返す
        /// </summary>
        public static DateTime license_lastday(int adddays)
        {
            // The default last day is yesterday at 23:59:59, so a licence that was never extended
            // is already past: run during day D, it is D-1 at 23:59:59.
            DateTime defaultdate = DateTime.Now;
            defaultdate = new DateTime(defaultdate.Year, defaultdate.Month, defaultdate.Day);
            defaultdate = defaultdate.AddDays(-1);
            defaultdate = new DateTime(defaultdate.Year, defaultdate.Month, defaultdate.Day, 23, 59, 59);
            // The default is written only when no value exists, so a stored last day is never
            // overwritten here.
            if (SETTING.containskey("ライセンスキー最終日|IHyjeahdobwxgf") == false)
            {
                SETTING.add("ライセンスキー最終日|IHyjeahdobwxgf",
                    defaultdate.ToString("yyyyMMddHHmmss"));
            }
            DateTime lastday = defaultdate;
            try
            {
                // If reading or converting the stored text fails, lastday keeps the default.
                lastday = DATETIME.eightnumberTOdatetime(
                    SETTING.item("ライセンスキー最終日|IHyjeahdobwxgf", ""));
            }
            catch { }
            if (adddays != 0)
            {
                // Days are added to the stored last day, not to now. For example, a stored
                // yesterday 23:59:59 with adddays 30 gives 23:59:59 twenty-nine days from today,
                // and a negative adddays shortens the licence.
                lastday = lastday.AddDays(adddays);
                SETTING.add("ライセンスキー最終日|IHyjeahdobwxgf",
                    lastday.ToString("yyyyMMddHHmmss"));
                // Recursing with zero re-reads the value just stored and returns that.
                return license_lastday(0);
            }
            return lastday;
        }


        /// <summary>
        /// 使用済みのライセンスキーのリストを返す
        /// 末尾に区切り文字が存在する
        /// </summary>
        public static List<string> license_usedkeys(string HSlicensekey)
        {
            List<string> val;
            string used = SETTING.item("使用済みライセンスキー|W;xdrpifrwc", "");
            if (used == null || used.Equals(""))
            {
                val = new List<string>();
            }
            else
            {
                // The stored text ends with its own separator character. For example, keys AB and
                // CD saved with '#' are stored as AB#CD#, which is trimmed and split back into AB
                // and CD.
                string seperator = used.Substring(used.Length - 1);
                val = used.Substring(0, used.Length - 1).Split(seperator.ToCharArray()).ToList();
            }
            if (HSlicensekey != null && !HSlicensekey.Equals(""))
            {
                // No duplicate check happens here; the caller looks the key up before adding it.
                val.Add(HSlicensekey);
                // A separator is chosen afresh from the joined keys on every save, which is why it
                // travels as the trailing character instead of being fixed.
                char use = GENERIC.STRING.notHASstring(String.Join("", val.ToArray()));
                string val2 = String.Join(use.ToString(), val.ToArray()) + use.ToString();
                SETTING.add("使用済みライセンスキー|W;xdrpifrwc", val2);
                // Re-reads the list just stored so the caller gets it as parsed from the registry.
                return license_usedkeys("");
            }
            return val;
        }



        /// <summary>
        /// PCを識別するための文字列を返す
        /// </summary>
        public static string PCid(bool isreset)
        {
            string val = SETTING.item("PC命名|L+ARUkjipowfnruwojoi;", "");
            // A new GUID is made when nothing is stored or isreset is true, and this changes the
            // identifier that the licence screen passes on.
            if ((val == null || val.Equals("")) | isreset)
            {
                string random = System.Guid.NewGuid().ToString();
                SETTING.add("PC命名|L+ARUkjipowfnruwojoi;", random);
                val = SETTING.item("PC命名|L+ARUkjipowfnruwojoi;", "");
            }
            return val;
        }


        public static class SETTING
        {
            private const string KEYTEXT = "Software\\examplesoft\\sixminutewalker";
            /// <summary>
            /// Value names are STRING.textTOhash of the key written twice, so add, containskey,
            /// item and remove must all go through this same mapping to find one another's values.
            /// </summary>
            private static string keyTOkey(string key)
            {
                return STRING.textTOhash(key + key);
            }
            private static string ataiANDango(bool toango, string key, string atai)
            {
                string val;
                // The encryption key is textTOhash of the key alone, unlike the value name, which
                // hashes the key repeated.
                string aeskey = STRING.textTOhash(key);
                if (toango)
                {
                    val = STRING.EncryptString(atai, aeskey);
                }
                else
                {
                    val = STRING.DecryptString(atai, aeskey);
                }
                return val;
            }
            public static void add(string key, string atai)
            {
                // CreateSubKey opens the subkey for writing and creates it if it is absent.
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(KEYTEXT);
                registryKey.SetValue(keyTOkey(key), ataiANDango(true, key, atai));
                registryKey.Close();
            }
            public static bool containskey(string key)
            {
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(KEYTEXT);
                string subname = keyTOkey(key);
                string[] subnames = registryKey.GetValueNames();
                registryKey.Close();
                return subnames.Contains(subname);
            }
            public static string item(string key, string err)
            {
                try
                {
                    // The subkey is opened read-only. OpenSubKey returns null when it does not
                    // exist, and that or any failure while reading or decrypting falls to the
                    // catch, which returns err.
                    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(KEYTEXT, false);
                    string atai = (string)registryKey.GetValue(keyTOkey(key));
                    atai = ataiANDango(false, key, atai);
                    registryKey.Close();
                    return atai;
                }
                catch
                {
                    return err;
                }
            }
            public static void remove(string key)
            {
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(KEYTEXT);
                // Passing false makes deleting a value that does not exist a no-op instead of an
                // exception.
                registryKey.DeleteValue(keyTOkey(key), false);
                registryKey.Close();
            }
        }
    }
}
