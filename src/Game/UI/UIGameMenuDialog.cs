/*
 * On Start, sets the exit, other-games and back labels from GameData strings, in Japanese when the
 * system language is Japanese and the other language otherwise.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;

using Data;

namespace Game.UI
{
    public class UIGameMenuDialog : UIBaseBehaviour
    {
		public UILabel exitLabel;
		public UILabel otherGameLabel;
		public UILabel backLabel;

        void Start()
        {
            bool isJapanese = Application.systemLanguage == SystemLanguage.Japanese ? true : false;
			exitLabel.text = GameData.GetString(10, isJapanese);
			otherGameLabel.text = GameData.GetString(3, isJapanese);
			backLabel.text = GameData.GetString(9, isJapanese);
        }
    }
}
