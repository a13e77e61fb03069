/*
 * Static helpers for shuffling lists, converting between lists and dictionaries, rounding an int
 * to a nearby multiple, XML serialization with optional encryption, parsing hex colours and
 * looking up components through parents. The MonoBehaviour part only keeps a single Utils
 * instance; the static helpers never read it. Encrypt and Decrypt share one fixed key and one set
 * of settings, so output from SerializeClass(obj, true) reads back only through DeserializeClass
 * with encrypted true.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Globalization;

namespace ProjectCoffee
{
    public class Utils : MonoBehaviour
    {
        private static System.Collections.Generic.List<string> maleNames = new System.Collections.Generic.List<string>()
        {
            "Fabio",
            "Carlos",
            "Arnaldo",
            "Higor",
            "Sandro",
            "Guilherme",
            "James",
            "John",
            "Jack",
            "Robert",
            "Michael",
            "William",
            "David",
            "Richard",
            "Charles",
            "Thomas"
        };

        private static System.Collections.Generic.List<string> femaleNames = new System.Collections.Generic.List<string>()
        {
            "Mary",
            "Glória",
            "Patricia",
            "Linda",
            "Barbara",
            "Elizabeth",
            "Jennifer",
            "Maria",
            "Susan",
            "Margaret",
            "Dorothy"
        };

        /// <summary>
        /// Only Awake and Init write this field.
        /// </summary>
        private static Utils m_instance;

        /// <summary>
        /// The first Utils to wake becomes the instance; any later one destroys its whole
        /// GameObject, not just the component.
        /// </summary>
        void Awake()
        {
            if (m_instance == null) {
                m_instance = this;
            } else if (m_instance != this) {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// AddComponent runs Awake at once, and Awake sets m_instance before the assignment below
        /// repeats it.
        /// </summary>
        static void Init()
        {
            if (m_instance != null) {
                return;
            }

            GameObject go = new GameObject("Utils");
            m_instance = go.AddComponent<Utils>();
        }

        /// <summary>
        /// Works on a copy, so the caller's list is unchanged. Each pass moves one random element
        /// from the copy to the result, and Range with int bounds excludes the top one; for [a,b,c]
        /// the first pick is among three, the next among two, the last is forced.
        /// </summary>
        public static List<T> ShuffleList<T> (List<T> list)
        {
            List<T> ret = new List<T>();
            list = new List<T>(list);

            for (int i = list.Count - 1; i > -1; --i) {
                int index = UnityEngine.Random.Range(0, list.Count);
                ret.Add(list[ index ]);
                list.RemoveAt(index);
            }

            return ret;
        }

        /// <summary>
        /// Converts the list to dictionary.
        /// </summary>
        /// <returns>The to dictionary.</returns>
        /// <param name="list">List.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static Dictionary<int, T> ListToDictionary<T>(List<T> list)
        {
            Dictionary<int, T> ret = new Dictionary<int, T>();

            // Keys are the positions 0 to Count-1; an empty list gives an empty dictionary.
            for (int i = 0; i < list.Count; ++i) {
                ret.Add(i, list[i]);
            }

            return ret;
        }

        /// <summary>
        /// Order follows the dictionary's Values enumeration, which need not match key order.
        /// </summary>
        public static List<T> DictionaryToList<T>(Dictionary<int, T> dic)
        {
            List<T> ret = new List<T>();

            foreach (T value in dic.Values) {
                ret.Add(value);
            }

            return ret;
        }

        public static List<T> DictionaryToList<T>(Dictionary<string, T> dic)
        {
            List<T> ret = new List<T>();

            foreach (T value in dic.Values) {
                ret.Add(value);
            }

            return ret;
        }

        /// <summary>
        /// Returns value if it is already a multiple, otherwise the nearer neighbouring multiple,
        /// with ties going to the lower one. A multipleOf of zero makes % throw
        /// DivideByZeroException.
        /// </summary>
        public static int GetClosestMultipleOf(int value, int multipleOf)
        {
            if ((value % multipleOf) == 0) {
                return value;
            }

            // Both counters count the misses before their scan hits, so each is one less than the
            // real distance and comparing them still compares distances.
            int retPrev = -1, distPrev = 0, distPost = 0;

            for (int i = 1; i < multipleOf; ++i) {
                if (((value - i) % multipleOf) == 0) {
                    retPrev = value - i;
                    break;
                } else {
                    ++distPrev;
                }
            }

            for (int i = 1; i < multipleOf; ++i) {
                if (((value + i) % multipleOf) == 0) {
                    // Example with multipleOf 5: for 9 the lower 5 comes after three misses and
                    // the upper 10 after none, so 10 wins; for 7 it is one miss against two, so 5
                    // stays.
                    if (distPost < distPrev) {
                        retPrev = value + i;
                    }
                    break;
                } else {
                    ++distPost;
                }
            }

            return retPrev;
        }

        /// <summary>
        /// Rounds like the two-argument overload, then clamps to min and max; an exact multiple
        /// returns before the clamp and is not limited.
        /// </summary>
        public static int GetClosestMultipleOf(int value, int min, int max, int multipleOf)
        {
            if ((value % multipleOf) == 0) {
                return value;
            }

            int ret = -1, distPrev = 0, distPost = 0;

            for (int i = 1; i < multipleOf; ++i) {
                ++distPrev;
                if (((value - i) % multipleOf) == 0) {
                    ret = value - i;
                    break;
                }
            }

            for (int i = 1; i < multipleOf; ++i) {
                ++distPost;
                if (((value + i) % multipleOf) == 0) {
                    if (distPost < distPrev) {
                        ret = value + i;
                    }
                    break;
                }
            }

            // Checa se está nos limites
            if (ret < min) {
                // The clamp can return a non-multiple: value 9, multipleOf 5, max 8 rounds to 10
                // and returns 8.
                ret = min;
            }
            if (ret > max) {
                ret = max;
            }

            return ret;
        }

        /// <summary>
        /// Serializes by obj's runtime type rather than T, so a derived object keeps its own
        /// fields; a null obj throws at GetType.
        /// </summary>
        public static string SerializeClass<T>(T obj, bool encrypt = false)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
            StringWriter stringWriter = new StringWriter();
            xmlSerializer.Serialize(stringWriter, obj);

            string serializedString = stringWriter.ToString();
            stringWriter.Close();

            if (encrypt)
            {
                serializedString = Encrypt(serializedString);
            }

            return serializedString;
        }

        public static T DeserializeClass<T>(string xmlText, bool encrypted = false)
        {
            if (encrypted)
            {
                xmlText = Decrypt(xmlText);
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            StringReader stringReader = new StringReader(xmlText);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // A null XmlResolver keeps the reader from fetching external resources named in the
            // XML.
            readerSettings.XmlResolver = null;
            XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings);
            T result = (T)xmlSerializer.Deserialize(xmlReader);
            xmlReader.Close();
            stringReader.Close();
            return result;
        }

        /// <summary>
        /// Removes only the space character; tabs and line breaks remain.
        /// </summary>
        public static string RemoveEmptySpace(string s)
        {
            return s.Replace(" ", string.Empty);
        }

        #region Encryption

        /// <summary>
        /// Rijndael with its default 128-bit block, ECB mode and PKCS7 padding, so there is no IV
        /// and equal texts give equal Base64 output.
        /// </summary>
        public static string Encrypt (string toEncrypt)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Input that is not Base64 throws FormatException; a wrong key or damaged data typically
        /// fails on padding with CryptographicException.
        /// </summary>
        public static string Decrypt (string toDecrypt)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return System.Text.Encoding.UTF8.GetString(resultArray);
        }

        #endregion

        #region colors
        /// <summary>
        /// Reads the first six characters as RRGGBB with no prefix, with alpha always 1; a shorter
        /// string throws in Substring. FF8000 gives 255, 128 and 0, about (1, 0.502, 0, 1).
        /// </summary>
        public static Color HexToColor (string hex)
        {
            if (string.IsNullOrEmpty(hex)) {
                return Color.white;
            }

            string hexR = hex.Substring(0, 2);
            string hexG = hex.Substring(2, 2);
            string hexB = hex.Substring(4, 2);

            int r = int.Parse(hexR, NumberStyles.AllowHexSpecifier);
            int g = int.Parse(hexG, NumberStyles.AllowHexSpecifier);
            int b = int.Parse(hexB, NumberStyles.AllowHexSpecifier);

            return new Color(r / 255f, g / 255f, b / 255f, 1f);
        }

        #endregion

        /// <summary>
        /// Checks go, then each ancestor upward, and returns the first T found; it returns null
        /// when go is null or no T is found.
        /// </summary>
        public static T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null) {
                return null;
            }

            T comp = go.GetComponent<T>();

            if (comp != null) {
                return comp;
            }

            Transform t = go.transform.parent;

            while (t != null && comp == null) {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }

            return comp;
        }

    }

}
