/*
 * Unescapes JSON-style sequences in one regex pass, mapping each match to its character.
 */
using System.Text.RegularExpressions;

namespace SolsaVex {
    public static class Utility {
        /// <summary>
        /// Turns JSON escape sequences (\n, \t, \r, \", \\, \/, \uXXXX) into their characters.
        /// </summary>
        public static string ConvertString(string text) {
            return Regex.Replace(text, @"\\(u[0-9a-fA-F]{4}|[""\\/nrt])", m => {
                string s = m.Groups[1].Value;
                switch(s[0]) {
                case 'u': return ((char)System.Convert.ToInt32(s.Substring(1), 16)).ToString();
                case 'n': return "\n";
                case 'r': return "\r";
                case 't': return "\t";
                // Quote, backslash and slash map to themselves, e.g. \/ gives /.
                default:  return s;
                }
            });
        }
    }
}
