/*
 * On Start, fills the exit label from the GameData string table, using the Japanese entry when the
 * device language is Japanese.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;

using Data;

namespace Game.UI
{
    public class UIGameExitMenuDialog : UIBaseBehaviour
    {
		public UILabel exitLabel;

        void Start()
        {
            bool isJapanese = Application.systemLanguage == SystemLanguage.Japanese ? true : false;
			exitLabel.text = GameData.GetString(11, isJapanese);
        }
    }
}
