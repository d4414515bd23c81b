/*
 * Wraps PlayerPrefs behind one shared instance: reads fall back to a given default, or to an empty
 * string for text, and every set is followed by Save so the value is written at once.
 */
using UnityEngine;

namespace Data {
    /// <summary>
    /// Saved data, kept from one run to the next through PlayerPrefs.
    /// </summary>
    public class UserData {
        public static readonly UserData Instance = new UserData();

        public int GetInt(string key, int def) {
            return PlayerPrefs.GetInt(key, def);
        }

        public void SetInt(string key, int value) {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public string GetString(string key) {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public void SetString(string key, string value) {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
