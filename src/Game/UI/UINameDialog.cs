/*
 * Fills the name dialog's prompt with two GameData strings joined by a line break, chosen as
 * Japanese or not by the system language.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;


using Data;
using Kayac.Lobi.SDK;

namespace Game.UI
{
    public class UINameDialog : UIBaseBehaviour
    {
		public UILabel commentLabel;
        void Start()
        {
            bool isJapanese = Application.systemLanguage == SystemLanguage.Japanese ? true : false;
			commentLabel.text = GameData.GetString(6, isJapanese) + "\n" + GameData.GetString(7, isJapanese);
		}
    }
}
