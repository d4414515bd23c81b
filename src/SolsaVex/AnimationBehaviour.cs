/*
 * Plays clips on an Animator by firing trigger parameters named after each animation, and records
 * key-frame events that a sibling AnimationObserver reports. Init finds the Animator, takes the
 * first child as the body whose renderer gets color and visibility changes, and hooks the
 * observer. SetAnimation clears the recorded events each time it fires, so callers poll
 * IsAnimationEnd, IsAnimationAttack and AnimationKey after a trigger.
 */
using UnityEngine;
using DG.Tweening;

namespace SolsaVex
{
public class AnimationBehaviour : SpriteBehaviour
{
	protected Animator _animator = null;
	private GameObject _body = null;
	private SpriteRenderer _bodyRenderer = null;

	private float _speed;
	protected string _currentAnimation = string.Empty;
	
	public bool IsAnimationEnd { get; private set; }
	public bool IsAnimationAttack { get; private set; }
	public string AnimationKey { get; private set; }

	protected SpriteRenderer bodyCacheRenderer
	{
		get {
			if (_bodyRenderer == null){
				_bodyRenderer = _body.GetComponent<SpriteRenderer>();
			}
			return _bodyRenderer;
		}
	}
	
	public static AnimationBehaviour CreateAnimation(Transform parent_transform, string prefab)
	{
		GameObject character = Create(parent_transform, prefab);
		Debug.Assert(character != null);
		
		AnimationBehaviour so = character.AddComponent("AnimationBehaviour") as AnimationBehaviour;
		so.Init();
		
		return so;
	}

	protected virtual void Init()
	{
		_animator = base.GetComponent<Animator>();
		// Without an Animator nothing else is set up: the body stays null, the speed stays 0 and
		// the observer is not hooked.
		if(!_animator){ return; }

		if(0 < transform.childCount){
			_body = transform.GetChild(0).gameObject;
		}

		_speed = 1f;

		AnimationObserver ob = base.GetComponent<AnimationObserver>();
		if(ob){
			// The two flags stay set until the next SetAnimation; any key other than the two named
			// ones is stored in AnimationKey.
			ob.keyFrameNotify = (str) => {
				if(str == "animation_end"){
					IsAnimationEnd = true;
				}
				else if(str == "attack"){
					IsAnimationAttack = true;
				}
				else {
					AnimationKey = str;
				}
			};
		}
	}


	public virtual void AnimationPause(bool sw)
	{
		if(!_animator){ return; }

		// SetSpeed also stores 0, so the stored speed read beforehand is put back for the resume;
		// a second pause keeps it.
		if(sw == true){
			float sp = _speed;
			SetSpeed(0f);
			_speed = sp;
		}
		else {
			SetSpeed(_speed);
		}
	}

	public virtual void SetSpeed(float speed)
	{
		if(!_animator){ return; }

		_animator.speed = speed;
		_speed = speed;
	}
	
	public virtual void SetAnimation(string animation, bool force = true)
	{
		if(force == false){
			if(_currentAnimation == animation){
				return;
			}
		}

		// The previous trigger is reset first so one not yet consumed cannot fire after the new
		// one.
		if(_currentAnimation != string.Empty && _animator){
			_animator.ResetTrigger(_currentAnimation);
		}
		// The name is recorded even without an Animator, so a later non-forced call with the same
		// name is skipped.
		_currentAnimation = animation;

		if(!_animator){ return; }

		IsAnimationEnd = false;
		IsAnimationAttack = false;
		AnimationKey = string.Empty;
		
		_animator.SetTrigger(_currentAnimation);
	}


	public override void SetColor(Color col)
	{
		if(_body == null){
			base.SetColor(col);
			return;
		}

		bodyCacheRenderer.color = col;
	}

	public override void SetActive(bool sw)
	{
		if(_body == null){
			base.SetActive(sw);
			return;
		}

		bodyCacheRenderer.enabled = sw;
	}
}

}
