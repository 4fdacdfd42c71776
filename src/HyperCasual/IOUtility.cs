/*
 * Stores ints, bools and JsonUtility objects in Unity PlayerPrefs as AES-CBC encrypted Base64
 * text. Each typed save turns its value into a string and goes through SaveEncryptedString. Each
 * typed load goes through LoadEncryptedString and falls back to a default or null when the key is
 * missing or unreadable. The AES key is computed once from a constant, while the IV is recomputed
 * from the key name on each call, so load rebuilds the IV that save used.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HyperCasual
{
    public static class IOUtility
    {
        /// <summary>
        /// PlayerPrefs whose values are encrypted: AES with the app's fixed key and an IV made from
        /// the key name, stored as Base64 strings under the same key name.
        /// </summary>
        public static class PlayerPrefs
        {
            const string AppSecret = "HyperCasual.IOUtility.PlayerPrefs";
            /// <summary>
            /// SHA-256 yields 32 bytes, so the cipher runs as AES-256.
            /// </summary>
            static readonly byte[] AesKey = SHA256.HashData(Encoding.UTF8.GetBytes(AppSecret));

            public static int LoadEncryptedInt(string key, int defaultValue)
            {
                var text = LoadEncryptedString(key);
                int value;
                // Invariant culture matches the format written by SaveEncryptedInt; non-numeric or
                // out-of-range text returns defaultValue.
                return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
            }

            public static void SaveEncryptedInt(string key, int value)
            {
                SaveEncryptedString(key, value.ToString(CultureInfo.InvariantCulture));
            }

            public static bool LoadEncryptedBool(string key, bool defaultValue)
            {
                // Any stored nonzero int reads as true; a missing key yields the default by way of
                // 1 or 0.
                return LoadEncryptedInt(key, defaultValue ? 1 : 0) != 0;
            }

            public static void SaveEncryptedBool(string key, bool value)
            {
                SaveEncryptedInt(key, value ? 1 : 0);
            }

            /// <summary>
            /// Null when the key is missing. The object is stored as JsonUtility JSON.
            /// </summary>
            public static T LoadEncryptedObject<T>(string key) where T : class
            {
                var json = LoadEncryptedString(key);
                // A missing key gives null, not a default-constructed object.
                return json == null ? null : JsonUtility.FromJson<T>(json);
            }

            public static void SaveEncryptedObject<T>(string key, T value)
            {
                SaveEncryptedString(key, JsonUtility.ToJson(value));
            }

            public static void DeleteEncryptedKey(string key)
            {
                // The raw key is removed directly, since deleting needs no decryption.
                UnityEngine.PlayerPrefs.DeleteKey(key);
                UnityEngine.PlayerPrefs.Save();
            }

            static void SaveEncryptedString(string key, string value)
            {
                using (var aes = CreateAes(key))
                {
                    var plain = Encoding.UTF8.GetBytes(value);
                    var cipher = aes.EncryptCbc(plain, aes.IV);
                    UnityEngine.PlayerPrefs.SetString(key, Convert.ToBase64String(cipher));
                }
                // Flushes to disk after every single write.
                UnityEngine.PlayerPrefs.Save();
            }

            /// <summary>
            /// Null when the key is missing or its value does not decrypt.
            /// </summary>
            static string LoadEncryptedString(string key)
            {
                if (!UnityEngine.PlayerPrefs.HasKey(key)) return null;
                try
                {
                    using (var aes = CreateAes(key))
                    {
                        // Bad Base64 throws FormatException, and a wrong key or corrupt data fails
                        // padding with CryptographicException; both are caught below, and other
                        // exceptions propagate.
                        var cipher = Convert.FromBase64String(UnityEngine.PlayerPrefs.GetString(key));
                        return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, aes.IV));
                    }
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException)
                {
                    Debug.LogWarning("Encrypted PlayerPrefs value of " + key + " cannot be read.");
                    return null;
                }
            }

            static Aes CreateAes(string key)
            {
                var aes = Aes.Create();
                aes.Key = AesKey;
                // MD5 gives 16 bytes, the AES block size an IV must have.
                aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(key));
                return aes;
            }
        }
    }
}
