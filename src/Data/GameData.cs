/*
 * Looks up UI texts by numeric id, each held as a Japanese and an English form in a static table
 * built on first use. GetString builds the table if needed, then picks index 0 for Japanese or 1
 * for English.
 */
using System.Collections.Generic;

namespace Data {
    /// <summary>
    /// UI texts by id, { Japanese, English }.
    /// </summary>
    public class GameData {
        private static Dictionary<int, string[]> strings;

        public static void DebugCreate() {
            // Built once; every later call returns here, so the table is never rebuilt.
            if(strings != null)
                return;
            strings = new Dictionary<int, string[]> {
                { 3,   new string[] { "その他のゲーム", "Other games" } },
                { 5,   new string[] { "ユーザー名", "User name" } },
                { 6,   new string[] { "パイロット名を入力してください。", "Enter your pilot name." } },
                { 7,   new string[] { "ランキングに表示されます。", "It will be shown in the ranking." } },
                { 9,   new string[] { "もどる", "Back" } },
                { 10,  new string[] { "ゲームをやめる", "Exit" } },
                { 11,  new string[] { "タイトルにもどりますか？", "Return to the title?" } },
                { 100, new string[] { "レビューのお願い", "Rate this game" } },
                { 101, new string[] { "いつも遊んでいただきありがとうございます。\nよろしければレビューをお願いします。", "Thank you for playing!\nWould you take a moment to rate this game?" } },
                { 102, new string[] { "レビューする", "Rate now" } },
                { 103, new string[] { "あとで", "Later" } },
            };
        }

        public static string GetString(int id, bool isJapanese) {
            DebugCreate();
            // An id not in the table, such as 4, throws KeyNotFoundException.
            return strings[id][isJapanese ? 0 : 1];
        }
    }
}
