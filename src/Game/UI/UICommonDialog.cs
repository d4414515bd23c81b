/*
 * Generic message dialog that starts hidden and shows a comment passed through
 * Utility.ConvertString; SetComment does nothing when no label is assigned.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;


using Data;
using Kayac.Lobi.SDK;

namespace Game.UI
{
    public class UICommonDialog : UIBaseBehaviour
    {
		public UILabel commentLabel;

        void Start()
        {
            base.Start();

            // Hiding it on Start means the dialog appears only when Open is called.
            Disp(false);
        }
		
		public void SetComment( string comment )
		{
			if( commentLabel ) {
				commentLabel.text = Utility.ConvertString( comment );
			}
		}
		
		void _debug( string button )
		{
			Debug.Log( "Click [" + button + "]" );
		}
    }
}
