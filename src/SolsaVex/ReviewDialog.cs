/*
 * Counts app resumes in UserData and, on the 5th, 10th, 20th, 30th, 40th, 50th and 100th, shows a
 * yes/no dialog whose texts come from GameData, in Japanese when the system language is Japanese.
 * Choosing yes stores the hide flag, which stops both the counting and any later dialogs, and
 * opens APPLICATION_URL.
 */
using UnityEngine;
using SolsaVex;
using Data;


namespace SolsaVex {
    /// <summary>
    /// レビューダイアログ
    /// </summary>
    public static class ReviewDialog {
        private const string APPLICATION_URL = "https://play.google.com/store/apps/details?id=com.example.app";
        private const string SAVE_KEY = "ReviewDialogResumeCount";
        private const string HIDE_KEY = "ReviewDialogHide";

        private const int STRING_TITLE     = 100;
        private const int STRING_COMMENT   = 101;
        private const int STRING_BUTTON_YES = 102;
        private const int STRING_BUTTON_NO  = 103;

        private static System.Action<bool> resultCallback;
        /// <summary>
        /// Resume counts that trigger the dialog; the counter keeps rising, so after 100 it never
        /// matches again.
        /// </summary>
        private static int[] DIALOG_COUNT = new int[] {
        5, 10, 20, 30, 40, 50, 100
        };
        public static void Resume() {
            int hide = UserData.Instance.GetInt(HIDE_KEY, 0);
            if(hide != 0) {
                return;
            } 
            // The count is saved before matching, so the fifth call (stored 4, now 5) shows the
            // dialog.
            int resume_num = UserData.Instance.GetInt(SAVE_KEY, 0) + 1;
            UserData.Instance.SetInt(SAVE_KEY, resume_num);
            foreach(int i in DIALOG_COUNT) {
                if(resume_num == i) {
                    bool is_JP = false;
                    if(Application.systemLanguage == SystemLanguage.Japanese) {
                        is_JP = true;
                    }
                    DialogManager.Instance.SetLabel(GameData.GetString(STRING_BUTTON_YES, is_JP), GameData.GetString(STRING_BUTTON_NO, is_JP), GameData.GetString(STRING_BUTTON_NO, is_JP));
                    DialogManager.Instance.ShowSelectDialog(GameData.GetString(STRING_TITLE, is_JP), GameData.GetString(STRING_COMMENT, is_JP), delegate(bool result) {
                        // A "no" leaves the hide flag unset, so the dialog comes back at the next
                        // count in DIALOG_COUNT.
                        if(result == true) {
                            UserData.Instance.SetInt(HIDE_KEY, 1);
                            Application.OpenURL(APPLICATION_URL);
                        }
                    }
                    );
                    break;
                }
            }
        }
    }
}
