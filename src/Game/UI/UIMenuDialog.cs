/*
 * TitleScene's options menu: on Start it fills the user name, other-games and back labels from
 * GameData, in Japanese only on Japanese systems; TitleScene also shows otherGameLabel's object.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;

using Data;

namespace Game.UI
{
    public class UIMenuDialog : UIBaseBehaviour
    {
		public UILabel userNameLabel;
        public UILabel otherGameLabel;
		public UILabel backLabel;

        void Start()
        {
            bool isJapanese = Application.systemLanguage == SystemLanguage.Japanese ? true : false;
			userNameLabel.text = GameData.GetString(5, isJapanese);
			otherGameLabel.text = GameData.GetString(3, isJapanese);
			backLabel.text = GameData.GetString(9, isJapanese);
        }
    }
}
