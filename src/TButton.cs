/*
 * UI button component that turns pointer click, down and up events into serialized UnityEvents,
 * each fired after its own realtime delay, and plays optional sound and Animator feedback.
 * Interactable gates the events and chooses which feedback runs: the enabled sound and animation
 * or the separate disabled ones, each filtered by the same per-event flags. Changing Interactable
 * also swaps the Image's sprite and color. Delayed work runs in coroutines, which are stopped when
 * the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("UI/TButton")]
public class TButton : UIBehaviour ,IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

	/// <summary>
	/// Setting it refreshes the Image, so toggling updates the look immediately.
	/// </summary>
	public bool Interactable
	{
		get{ return _Interactable;}
		set{
			_Interactable = value;
			ChangeImageProperties();
		}
	}

	public bool Active{ get{return Interactable;} set{Interactable = value;}}

	/// <summary>
	/// Listeners go straight into the serialized UnityEvent; while that field is null, adding or
	/// removing does nothing and the listener is not kept.
	/// </summary>
	public event UnityAction OnClick{
		add{
			if(OnClick_UnityEvent != null){
				OnClick_UnityEvent.AddListener(value);
			}
		}
		remove{
			if(OnClick_UnityEvent != null){ 
				OnClick_UnityEvent.RemoveListener(value);
			}
		}
	}

	/// <summary>
	/// Same pattern with the pointer data passed through; the down and up events below follow it
	/// too.
	/// </summary>
	public event UnityAction<PointerEventData> OnClick_data{
		add{
			if (OnClick_UnityEvent_data != null)
			{
				OnClick_UnityEvent_data.AddListener(value);
			}
		}
		remove{
			if (OnClick_UnityEvent_data != null)
			{
				OnClick_UnityEvent_data.RemoveListener(value);
			}
		}
	}

	public event UnityAction OnClickDown{
		add{
			if(OnPointerDown_UnityEvent != null){
				OnPointerDown_UnityEvent.AddListener(value);
			}
		}
		remove{
			if(OnPointerDown_UnityEvent != null){ 
				OnPointerDown_UnityEvent.RemoveListener(value);
			}
		}
	}

	public event UnityAction<PointerEventData> OnPointerDown_data
	{
		add
		{
			if (OnPointerDown_UnityEvent_data != null)
			{
				OnPointerDown_UnityEvent_data.AddListener(value);
			}
		}
		remove
		{
			if (OnPointerDown_UnityEvent_data != null)
			{
				OnPointerDown_UnityEvent_data.RemoveListener(value);
			}
		}
	}

	public event UnityAction OnClickUp{
		add{
			if(OnPointerUp_UnityEvent != null){
				OnPointerUp_UnityEvent.AddListener(value);
			}
		}
		remove{
			if(OnPointerUp_UnityEvent != null){ 
				OnPointerUp_UnityEvent.RemoveListener(value);
			}
		}
	}

	public event UnityAction<PointerEventData> OnClickUp_data
	{
		add
		{
			if (OnPointerUp_UnityEvent_data != null)
			{
				OnPointerUp_UnityEvent_data.AddListener(value);
			}
		}
		remove
		{
			if (OnPointerUp_UnityEvent_data != null)
			{
				OnPointerUp_UnityEvent_data.RemoveListener(value);
			}
		}
	}

	/// <summary>
	/// Seconds of unscaled delay before each event's listeners run.
	/// </summary>
	[HideInInspector][SerializeField] private float waitTime_click = 0;
	[HideInInspector][SerializeField] private float waitTime_down = 0;
	[HideInInspector][SerializeField] private float waitTime_up = 0;

	[HideInInspector][SerializeField] public Animator myAnimator = null; 
	/// <summary>
	/// Per-event switches shared by the enabled and the disabled animation.
	/// </summary>
	[HideInInspector][SerializeField] private bool 	Animate_OnClick = false;
	[HideInInspector][SerializeField] private bool 	Animate_OnUp = false;
	[HideInInspector][SerializeField] private bool 	Animate_OnDown = true;
	[HideInInspector][SerializeField] private string animation_state_name = "pulse";
	[HideInInspector][SerializeField] private float animator_speed = 4f;
	[HideInInspector][SerializeField] private float waitTime_animator = 0;
	[HideInInspector][SerializeField] private bool 	Animate_Disabled = false;

	[HideInInspector][SerializeField] private string animation_state_name_disabled = "shake";
	[HideInInspector][SerializeField] private float animator_speed_disabled = 2f;
	[HideInInspector][SerializeField] private float waitTime_animator_disabled = 0;

	[HideInInspector][SerializeField] private bool 	use_click = false;
	[HideInInspector][SerializeField] private bool 	use_down = false;
	[HideInInspector][SerializeField] private bool 	use_up = false;	

	/// <summary>
	/// Per-event switches shared by the enabled and the disabled sound.
	/// </summary>
	[HideInInspector][SerializeField] private bool 	Sound_OnClick = false;
	[HideInInspector][SerializeField] private bool 	Sound_OnUp = false;
	[HideInInspector][SerializeField] private bool 	Sound_OnDown = true;
	[HideInInspector][SerializeField] private string sound_alias = "click";
	[HideInInspector][SerializeField] private float sound_delay = 0;

	[HideInInspector][SerializeField] private bool sound_disabled = false;
	[HideInInspector][SerializeField] private string sound_alias_disabled = "noclick";
	[HideInInspector][SerializeField] private float sound_delay_disabled = 0;

	/// <summary>
	/// Backing field of Interactable; serialized so the state set in the scene is kept.
	/// </summary>
	[HideInInspector][SerializeField] private bool _Interactable = true;
	[HideInInspector][SerializeField] private Image myImage  = null;
	/// <summary>
	/// Sprite and color swaps happen only when this is set and an Image is known.
	/// </summary>
	[HideInInspector][SerializeField] private bool use_Advanced = false;
	[HideInInspector][SerializeField] private Color color_Enabled = Color.white;
	[HideInInspector][SerializeField] private Sprite Sprite_enabled;
	[HideInInspector][SerializeField] private Color color_disabled = Color.white;
	[HideInInspector][SerializeField] private Sprite Sprite_disabled;

	[HideInInspector][SerializeField] private UnityEvent OnClick_UnityEvent;
	[HideInInspector][SerializeField] private UnityEvent<PointerEventData> OnClick_UnityEvent_data;
	[HideInInspector][SerializeField] private UnityEvent OnPointerDown_UnityEvent;
	[HideInInspector][SerializeField] private UnityEvent<PointerEventData> OnPointerDown_UnityEvent_data;
	[HideInInspector][SerializeField] private UnityEvent OnPointerUp_UnityEvent;
	[HideInInspector][SerializeField] private UnityEvent<PointerEventData> OnPointerUp_UnityEvent_data;

	/// <summary>
	/// Set while disabled so that a delayed action still pending is skipped.
	/// </summary>
	private bool destroying;
	/// <summary>
	/// Animator speed from before the first feedback animation, put back by RestoreAnimatorSpeed.
	/// </summary>
	private float old_animator_speed = 1f;
	private bool old_animator_speed_kept;

	private static void CreateMenuItem()
	{
	}

	private void RefractOld()
	{
	}

	public void OnPointerClick (PointerEventData eventData) 
	{
		// Listeners run only when interactable and active, since StartCoroutine needs an active
		// object; effects are launched in every case, so a disabled button still gives feedback.
		if(Interactable && gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(_waitfor(waitTime_click,
			()=>
			{
				if(OnClick_UnityEvent != null)
				{
					OnClick_UnityEvent.Invoke();
				}
				if (OnClick_UnityEvent_data != null)
				{
					OnClick_UnityEvent_data.Invoke(eventData);
				}
			}));
		}
		LaunchEffects(clickType.Click);
	}

	public void OnPointerDown (PointerEventData eventData) 
	{
		if(Interactable && gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(_waitfor(waitTime_down,
			()=>
			{
				if(OnPointerDown_UnityEvent != null)
				{
					OnPointerDown_UnityEvent.Invoke();
				}
				if (OnPointerDown_UnityEvent_data != null)
				{
					OnPointerDown_UnityEvent_data.Invoke(eventData);
				}
			}));
		}
		LaunchEffects(clickType.Down);
	}

	public void OnPointerUp (PointerEventData eventData) 
	{
		if(Interactable && gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(_waitfor(waitTime_up,
			()=>
			{
				if(OnPointerUp_UnityEvent != null)
				{
					OnPointerUp_UnityEvent.Invoke();
				}
				if (OnPointerUp_UnityEvent_data != null)
				{
					OnPointerUp_UnityEvent_data.Invoke(eventData);
				}
			}));
		}
		LaunchEffects(clickType.Up);
	}

	void LaunchEffects(clickType type)
	{
		if(Interactable)
		{
			LaunchAnimator(type);
			LaunchSound(type);
		} 
		else // si la imagen esta deshabilitada
		{
			LaunchSound_disabled(type);
			LaunchAnimator_disabled(type);
		}
	}

	void LaunchSound(clickType from)
	{
		switch (from) 
		{
			case clickType.Click:
				if(!Sound_OnClick){return;}
				break;
			case clickType.Down:
				if(!Sound_OnDown){return;}
				break;
			case clickType.Up:
				if(!Sound_OnUp){return;}
				break;
		}

		if(sound_alias == string.Empty){return;}
		if(SoundSystem.i == null){return;}

		// E.g. at 60 fps unscaledDeltaTime is about 0.017, so a delay of 0 or 0.01 plays now,
		// while 0.5 waits in a coroutine.
		if(sound_delay < Time.unscaledDeltaTime)
		{
			SoundSystem.i.PlayClipAlias(sound_alias, false);
		}
		else
		{
			// No coroutine can start on an inactive object, so a delayed sound is dropped in that
			// case.
			if(gameObject.activeSelf && gameObject.activeInHierarchy)
			{
				StartCoroutine(_waitfor(sound_delay,
				()=>
				{
					SoundSystem.i.PlayClipAlias(sound_alias, false);
				}));
			}
		}
	}

	void LaunchSound_disabled(clickType from)
	{
		if(!sound_disabled){return;} // si no esta marcado el switch mostrar sonido en la imagen deshabilitada
		// Beyond the disabled master switch, the same per-event flags as the enabled sound apply.
		switch (from) 
		{
			case clickType.Click:
				if(!Sound_OnClick){return;}
				break;
			case clickType.Down:
				if(!Sound_OnDown){return;}
				break;
			case clickType.Up:
				if(!Sound_OnUp){return;}
				break;
		}

		if(SoundSystem.i == null){return;}
		if(sound_alias_disabled == string.Empty){return;}

		if(sound_delay_disabled < Time.unscaledDeltaTime)
		{
			SoundSystem.i.PlayClipAlias(sound_alias_disabled, false);
		}
		else
		{
			if(gameObject.activeSelf && gameObject.activeInHierarchy)
			{
				StartCoroutine(_waitfor(sound_delay_disabled,
				()=>
				{
					SoundSystem.i.PlayClipAlias(sound_alias_disabled, false);
				}));
			}
		}
	}

	void LaunchAnimator(clickType from)
	{
		switch (from) 
		{
			case clickType.Click:
				if(!Animate_OnClick){return;}
				break;
			case clickType.Down:
				if(!Animate_OnDown){return;}
				break;
			case clickType.Up:
				if(!Animate_OnUp){return;}
				break;
		}

		if(myAnimator == null){return;}

		if(gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(_waitfor(waitTime_animator,
			()=>
			{
				// Speed is saved only once until RestoreAnimatorSpeed, so repeated presses don't
				// capture the boosted value: with speed 1 and animator_speed 4, the first press
				// saves 1 and the second still keeps 1.
				if (!old_animator_speed_kept) old_animator_speed = myAnimator.speed;
				old_animator_speed_kept = true;
				myAnimator.speed = animator_speed;
				myAnimator.Play(animation_state_name);
			}));
		}
	}

	void LaunchAnimator_disabled(clickType from)
	{
		if(!Animate_Disabled){return;}
		switch (from) 
		{
			case clickType.Click:
				if(!Animate_OnClick){return;}
				break;
			case clickType.Down:
				if(!Animate_OnDown){return;}
				break;
			case clickType.Up:
				if(!Animate_OnUp){return;}
				break;
		}

		if(myAnimator == null){return;}

		if(gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			StartCoroutine(_waitfor(waitTime_animator_disabled,
			()=>
			{
				if (!old_animator_speed_kept) old_animator_speed = myAnimator.speed;
				old_animator_speed_kept = true;
				myAnimator.speed = animator_speed_disabled;
				myAnimator.Play(animation_state_name_disabled);
			}));
		}
	}

	/// <summary>
	/// Puts back the saved speed and lets the next animation save it again.
	/// </summary>
	public void RestoreAnimatorSpeed()
	{
		myAnimator.speed = old_animator_speed;
		old_animator_speed_kept = false;
	}

	void ChangeImageProperties()
	{
		// Sprites are swapped only when assigned, but the color is always set.
		if(myImage != null && use_Advanced)	
		{
			if(Interactable)
			{
				if(Sprite_enabled != null)
				{
					myImage.sprite = Sprite_enabled;
				}

				myImage.color = color_Enabled;
			} 
			else // si la imagen esta deshabilitada
			{
				if(Sprite_disabled != null) // si el sprite esta definido
				{
					myImage.sprite = Sprite_disabled;
				}

				myImage.color = color_disabled;
			}
		}
	}

	protected override void OnDisable()
	{
		destroying = true;
		StopAllCoroutines(); // stop all coroutines because some messages were unneeded
	}

	protected override void OnEnable()
	{
		// Falls back to an Image on the same GameObject, then applies the visuals for the current
		// state.
		if (myImage == null)
		{
			myImage = GetComponent<Image>();
		}

		ChangeImageProperties();

		if(myImage != null)
		{
			RefractOld();
		}

		// Cleared so delayed actions run again after the component is re-enabled.
		destroying = false;
	}

	/// <summary>
	/// Waits in unscaled time, so delays hold even with Time.timeScale at 0, and drops the action
	/// if the component was disabled meanwhile.
	/// </summary>
	IEnumerator _waitfor(float time, System.Action act)
	{
		yield return new WaitForSecondsRealtime (time);
		if (act != null && !destroying) 
		{
			act();
		}
			
	}
}
