/*
 * Base for NGUI panels: it caches the tweens and sprite of a target object and opens or closes the
 * panel by playing tween groups forward or backward. Click forwards the name of the NGUI event
 * trigger or button that fired to the onClick delegate. IsDisp returns a logical shown flag kept
 * apart from visibility, because a closing panel stays active while its tween plays.
 * AnimationGroup tracks the group being played, with -1 meaning none.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;

using Data;

namespace Game.UI
{
    public class UIBaseBehaviour : MonoBehaviour
    {
        public const int OPEN = 0;
        public const int CLOSE = 0;
    	
    	// 制御する GameObject
        public GameObject targetObject;
        	
    	protected UISprite sprite;
    	
        protected UITweener[] tweens;
        
        public delegate void OnClickDelegate(string button);
        public OnClickDelegate onClick;
        
        /// <summary>
        /// An event trigger takes precedence over a button; if neither is current, onClick is not
        /// called.
        /// </summary>
        public void Click()
        {
            if ( UIEventTrigger.current != null )
            {
                onClick(UIEventTrigger.current.name);
            }
            else if( UIButton.current != null )
            {
                onClick(UIButton.current.name);    
            }
        }
        
        /// <summary>
        /// On Awake
        /// </summary>
        public virtual void Awake()
        {
            // Without an assigned target, the panel animates itself.
            if ( !targetObject )
            {
                targetObject = this.transform.gameObject;
            }

            // The tweens are cached once in Awake, so tweens added later are not seen by Play.
            tweens = targetObject.GetComponents<UITweener>();
            
            sprite = targetObject.GetComponent<UISprite>();
            
            AnimationGroup = -1;
        }

        /// <summary>
        /// On Start
        /// </summary>
        public virtual void Start() 
        {}

        private bool disp;
        /// <summary>
        /// 開く
        /// </summary>
        public virtual void Open()
        {
            if( tweens.Length == 0 ) {
                Disp(true);
            }
            else {
                Disp(true);
                // Each tween in the group starts from factor 0 and plays toward 1, so the full
                // opening runs.
                Play(OPEN, true);
            }

            disp = true;
        }
		
        /// <summary>
        /// 閉じる
        /// </summary>
        public virtual void Close()
        {
            if( tweens.Length == 0 ) {
                Disp(false);
            }
            else {
                // With tweens the panel stays active so the reverse animation is visible; with
                // none it is hidden at once.
                Disp(true);
                Play(CLOSE, false);
            }
			
            disp = false;
        }

        /// <summary>
        /// 状態取得
        /// </summary>
        public virtual bool IsDisp()
        {
            return disp;
        }

        /// <summary>
        /// 表示状態チェンジ
        /// </summary>
        public virtual void Disp(bool sw)
        {
            this.active = sw;
        }
		
		/// <summary>
		/// タグ番号
		/// </summary>
		public virtual int AnimationGroup { get; protected set;}

		/// <summary>
		/// アニメーション更新
		/// </summary>		
        public virtual void Play(int tweenGroupId, bool foword)
        {
            // A previous group is stopped before switching; Stop does nothing here, so subclasses
            // decide what stopping means.
            if( AnimationGroup != -1 ) {
                Stop();
            }

            this.AnimationGroup = tweenGroupId;
			
            foreach ( UITweener tween in tweens ) {
                if( tween.tweenGroup == tweenGroupId ) {
                    if( foword == true ) {
                        tween.tweenFactor = 0.0f;
                        tween.Play(true);
                    }
                    else {
                        tween.tweenFactor = 1.0f;
                        tween.Play(false);
                    }
                }
            }
        }
        public virtual void Stop()
        {}
        /// <summary>
        /// Marks no group as playing, so the next Play skips Stop.
        /// </summary>
        public virtual void TweenFinish()
        {
            this.AnimationGroup = -1;
        }
		
        public virtual void SetSprite(string sprite_name)
        {
            // Requires the UISprite that Awake found on targetObject.
            sprite.spriteName = sprite_name;
        }
    }
    
}
