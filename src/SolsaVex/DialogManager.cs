using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// Shows one select dialog at a time; a button hides it and calls back once.
    /// </summary>
    public class DialogManager : SingletonBehaviour<DialogManager> {
        public GameObject dialog;
        public UILabel titleLabel, commentLabel, yesLabel, noLabel, okLabel;

        private System.Action<bool> callback;

        public void SetLabel(string yes, string no, string ok) {
            yesLabel.text = yes;
            noLabel.text = no;
            okLabel.text = ok;
        }

        public void ShowSelectDialog(string title, string comment, System.Action<bool> callback) {
            titleLabel.text = title;
            commentLabel.text = comment;
            this.callback = callback;
            dialog.SetActive(true);
        }

        public void ClickYes() {
            _close(true);
        }

        public void ClickNo() {
            _close(false);
        }

        private void _close(bool result) {
            dialog.SetActive(false);
            System.Action<bool> cb = callback;
            // Cleared first, so a second click calls nothing.
            callback = null;
            if(cb != null)
                cb(result);
        }
    }
}
