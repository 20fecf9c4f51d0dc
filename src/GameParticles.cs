/*
 * Pools and animates the key sprites that fly between keyboard slots and preview boxes. While the
 * component is enabled it listens for four GEvent types. Each handler takes a particle from that
 * colour's pool, or from the grey pool for free keys. It animates the particle between
 * RectTransforms from KeyBoardController.i and PreviewController.i, and deactivates it on
 * completion so it can be reused. ParticlesAnimating and ParticlesAnimating_ToIgnore track
 * keyboard positions that still have a running animation. A repeat at the same position raises
 * RemoveImage and does not clear the entry early.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameParticles : MonoBehaviour {

	/// <summary>
	/// Static copy of keys_AnimationTime, set in OnEnable so other classes can read the duration.
	/// </summary>
	public static float Keys_AnimationTime = 0.5f;
	/// <summary>
	/// The duration and the two curves passed to KeyParticle.Animate. Removal swaps the X and Y
	/// curves, and the move hint passes the X curve for both.
	/// </summary>
	[Header ("Keys Animation")]
	[SerializeField] float keys_AnimationTime;
	[SerializeField] AnimationCurve keys_AnimationCurveX;
	[SerializeField] AnimationCurve keys_AnimationCurveY;

	/// <summary>
	/// Per-colour pools. An inactive entry is free for reuse and an active one is in use. Pools
	/// grow only through CreateNewParticle.
	/// </summary>
	[SerializeField] List<KeyParticle> particleKey_pool_Green;
	[SerializeField] List<KeyParticle> particleKey_pool_Pink;
	[SerializeField] List<KeyParticle> particleKey_pool_Orange;
	[SerializeField] List<KeyParticle> particleKey_pool_Blue;
	[SerializeField] List<KeyParticle> particleKey_pool_Grey;

	/// <summary>
	/// Templates cloned when the matching pool has no inactive entry.
	/// </summary>
	[SerializeField] KeyParticle particleKey_pool_original_Green;
	[SerializeField] KeyParticle particleKey_pool_original_Pink;
	[SerializeField] KeyParticle particleKey_pool_original_Orange;
	[SerializeField] KeyParticle particleKey_pool_original_Blue;
	[SerializeField] KeyParticle particleKey_pool_original_Grey;

	/// <summary>
	/// Parent transform for newly cloned particles.
	/// </summary>
	[SerializeField] Transform particleKey_pool_spawnTo;

	/// <summary>
	/// grey overrides the colour, so Pink with grey true uses the grey pool. It returns the first
	/// inactive entry after activating it, or a new clone when none is free. It returns null when
	/// color is none of the four cases and grey is false.
	/// </summary>
	KeyParticle GiveMeParticleKey (ImgKeyEnum color, bool grey) {
		List<KeyParticle> pool = null;

		switch (color) {
		case ImgKeyEnum.Green:  pool = particleKey_pool_Green;  break;
		case ImgKeyEnum.Pink:   pool = particleKey_pool_Pink;   break;
		case ImgKeyEnum.Orange: pool = particleKey_pool_Orange; break;
		case ImgKeyEnum.Blue:   pool = particleKey_pool_Blue;   break;
		}
		if (grey) {
			pool = particleKey_pool_Grey;
		}

		if(pool == null)
			return null;

		for (int i = 0; i < pool.Count; i++) {
			if (pool [i].gameObject.activeSelf)
				continue;

			pool[i].gameObject.SetActive (true);
			return pool [i];
		}

		return CreateNewParticle (color, grey);
	}

	/// <summary>
	/// Picks the template and the pool by the same rules as GiveMeParticleKey. It clones the
	/// template under particleKey_pool_spawnTo, adds the clone to the pool for later reuse and
	/// returns it active.
	/// </summary>
	KeyParticle CreateNewParticle (ImgKeyEnum color, bool grey) {
		KeyParticle original = null;
		switch (color) {
		case ImgKeyEnum.Green:  original = particleKey_pool_original_Green;  break;
		case ImgKeyEnum.Pink:   original = particleKey_pool_original_Pink;   break;
		case ImgKeyEnum.Orange: original = particleKey_pool_original_Orange; break;
		case ImgKeyEnum.Blue:   original = particleKey_pool_original_Blue;   break;
		}
		List<KeyParticle> pool = null;
		switch (color) {
		case ImgKeyEnum.Green:  pool = particleKey_pool_Green;  break;
		case ImgKeyEnum.Pink:   pool = particleKey_pool_Pink;   break;
		case ImgKeyEnum.Orange: pool = particleKey_pool_Orange; break;
		case ImgKeyEnum.Blue:   pool = particleKey_pool_Blue;   break;
		}
		if (grey) {
			pool = particleKey_pool_Grey;
		}

		if (grey) {
			original = particleKey_pool_original_Grey;
		}
		GameObject go = Instantiate (original.gameObject, particleKey_pool_spawnTo);
		// Forces unit local scale whatever the template's scale is.
		go.transform.localScale = Vector3.one;
		KeyParticle kp = go.GetComponent<KeyParticle> ();
		pool.Add (kp);
		go.SetActive (true);
		return kp;
	}

	/// <summary>
	/// Returning a particle to its pool only means stopping it and deactivating it, because
	/// GiveMeParticleKey treats inactive entries as free.
	/// </summary>
	void DestroyThisKeyParticle (KeyParticle key) {
		key.GotToStop ();
		key.gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns every active particle of one colour to its pool. The grey pool is not touched here.
	/// </summary>
	void DestroyAllKeys (ImgKeyEnum color) {
		List<KeyParticle> pool = null;

		switch (color) {
		case ImgKeyEnum.Green:  pool = particleKey_pool_Green;  break;
		case ImgKeyEnum.Pink:   pool = particleKey_pool_Pink;   break;
		case ImgKeyEnum.Orange: pool = particleKey_pool_Orange; break;
		case ImgKeyEnum.Blue:   pool = particleKey_pool_Blue;   break;
		}

		for (int i = 0; i < pool.Count; i++) {
			if (!pool [i].gameObject.activeSelf)
				continue;
			DestroyThisKeyParticle (pool [i]);
		}
	}

	/// <summary>
	/// Publishes the inspector duration before any handler can run. OnDisable removes the same four
	/// listeners.
	/// </summary>
	void OnEnable () {
		Keys_AnimationTime = keys_AnimationTime;
		GEvent<GEvent_KeyAdded>.RegisterListener (KeyAdded_Listener);
		GEvent<GEvent_KeyRemoved>.RegisterListener (KeyRevoved_Listener);
		GEvent<GEvent_Hint_SameFound>.RegisterListener (OnSameHint_Listener);
		GEvent<GEvent_Hint_MoveLetterInsidePreview>.RegisterListener (OnMoveHint_Listener);
	}

	void OnDisable () {
		GEvent<GEvent_KeyAdded>.UnregisterListener (KeyAdded_Listener);
		GEvent<GEvent_KeyRemoved>.UnregisterListener (KeyRevoved_Listener);
		GEvent<GEvent_Hint_SameFound>.UnregisterListener (OnSameHint_Listener);
		GEvent<GEvent_Hint_MoveLetterInsidePreview>.UnregisterListener (OnMoveHint_Listener);
	}

	/// <summary>
	/// Duration passed to AnimateSameHint.
	/// </summary>
	[SerializeField] float key_AnimationTime_SameHint = 0.3f;

	/// <summary>
	/// Raised with a keyboard position when a new animation starts for a position whose earlier
	/// animation has not finished.
	/// </summary>
	public static event System.Action<int> RemoveImage;

	/// <summary>
	/// For example, two adds at position 5 in a row: the first adds 5 to ParticlesAnimating, the
	/// second adds 5 to ParticlesAnimating_ToIgnore. The first completion removes it from ToIgnore,
	/// and the second removes it from ParticlesAnimating.
	/// </summary>
	List<int> ParticlesAnimating;
	List<int> ParticlesAnimating_ToIgnore;
	/// <summary>
	/// Flies a key from the keyboard slot to its preview box, using the grey pool when the key is
	/// free. The lists are created lazily because any of the three handlers may run first.
	/// </summary>
	void KeyAdded_Listener (GEvent_KeyAdded info) {
		if (ParticlesAnimating == null) {
			ParticlesAnimating = new List<int> (); 
		}
		if (ParticlesAnimating_ToIgnore == null) {
			ParticlesAnimating_ToIgnore = new List<int> ();
		}

		if (ParticlesAnimating.Contains (info.data.KeyBoard_Position)) {
			ParticlesAnimating_ToIgnore.Add (info.data.KeyBoard_Position);
			if (RemoveImage != null) {
				RemoveImage (info.data.KeyBoard_Position);
			}
		} else {
			ParticlesAnimating.Add (info.data.KeyBoard_Position);
		}

		RectTransform keyBoard = KeyBoardController.i.KeyPosition (info.data.KeyBoard_Position);
		RectTransform selectedBox = PreviewController.i.KeyPosition (info.data.Selected_Position);

		KeyParticle key = GiveMeParticleKey (info.data.ImageKey, info.data.isFree);
		key.Animate (keyBoard, selectedBox, 
			keys_AnimationTime, keys_AnimationCurveX, keys_AnimationCurveY, 
			info.NonFreeSprite,
			info.data.isFree,
			info.sprite,
			info.data.KeyBoard_Position,
			(KeyParticle k) => {
				// Whichever animation for this position ends first consumes the ignore entry. Only
				// the last one clears the position from ParticlesAnimating.
				if (ParticlesAnimating_ToIgnore.Contains (info.data.KeyBoard_Position)) {
					ParticlesAnimating_ToIgnore.Remove (info.data.KeyBoard_Position);	
				} else {
					ParticlesAnimating.Remove (info.data.KeyBoard_Position);
				}
				AnimationEnded_Listener (k);
			}
		);
	}

	/// <summary>
	/// Reverse flight from the preview box back to the keyboard. It always uses the colour pool,
	/// swaps the curves and passes isFree false. info.sprite goes where the add passes
	/// NonFreeSprite, and null goes in place of the second sprite.
	/// </summary>
	void KeyRevoved_Listener (GEvent_KeyRemoved info) {
		if (ParticlesAnimating == null) {
			ParticlesAnimating = new List<int> (); 
		}
		if (ParticlesAnimating_ToIgnore == null) {
			ParticlesAnimating_ToIgnore = new List<int> ();
		}

		if (ParticlesAnimating.Contains (info.data.KeyBoard_Position)) {
			ParticlesAnimating_ToIgnore.Add (info.data.KeyBoard_Position);
			if (RemoveImage != null) {
				RemoveImage (info.data.KeyBoard_Position);
			}
		} else {
			ParticlesAnimating.Add (info.data.KeyBoard_Position);
		}

		RectTransform selectedBox = PreviewController.i.KeyPosition (info.PreviewPosition);
		RectTransform keyBoard = KeyBoardController.i.KeyPosition (info.data.KeyBoard_Position);
		KeyParticle key = GiveMeParticleKey (info.data.ImageKey, false);
		key.Animate (selectedBox, keyBoard, 
			keys_AnimationTime, keys_AnimationCurveY, keys_AnimationCurveX, 
			info.sprite, 
			false,
			null,
			info.data.KeyBoard_Position,
			(KeyParticle k) => {
				if (ParticlesAnimating_ToIgnore.Contains (info.data.KeyBoard_Position)) {
					ParticlesAnimating_ToIgnore.Remove (info.data.KeyBoard_Position);	
				} else {
					ParticlesAnimating.Remove (info.data.KeyBoard_Position);
				}
				AnimationEnded_Listener (k);
			}
		);
	}

	/// <summary>
	/// Every animation completion routes here to return the particle to its pool.
	/// </summary>
	void AnimationEnded_Listener (KeyParticle key) {
		DestroyThisKeyParticle (key);
	}

	/// <summary>
	/// Plays the same-hint effect at one preview box. It does not touch the position-tracking
	/// lists.
	/// </summary>
	void OnSameHint_Listener (GEvent_Hint_SameFound info) {
		RectTransform pb = PreviewController.i.KeyPosition (info.data.Selected_Position);

		KeyParticle key = GiveMeParticleKey (info.data.ImageKey, info.data.isFree);
		key.AnimateSameHint (pb, key_AnimationTime_SameHint, info.sprite, AnimationEnded_Listener);
	}

	/// <summary>
	/// Moves a key between two preview boxes, from LastSelectedPosition to Selected_Position. It
	/// uses the same tracking as the add and remove handlers.
	/// </summary>
	void OnMoveHint_Listener (GEvent_Hint_MoveLetterInsidePreview info) {
		if (ParticlesAnimating == null) {
			ParticlesAnimating = new List<int> (); 
		}
		if (ParticlesAnimating_ToIgnore == null) {
			ParticlesAnimating_ToIgnore = new List<int> ();
		}

		if (ParticlesAnimating.Contains (info.data.KeyBoard_Position)) {
			ParticlesAnimating_ToIgnore.Add (info.data.KeyBoard_Position);
			if (RemoveImage != null) {
				RemoveImage (info.data.KeyBoard_Position);
			}
		} else {
			ParticlesAnimating.Add (info.data.KeyBoard_Position);
		}
		RectTransform oldBox = PreviewController.i.KeyPosition (info.LastSelectedPosition);
		RectTransform newBox = PreviewController.i.KeyPosition (info.data.Selected_Position);
		KeyParticle key = GiveMeParticleKey (info.data.ImageKey, info.data.isFree);
		key.Animate (oldBox, newBox,
			keys_AnimationTime, keys_AnimationCurveX, keys_AnimationCurveX, 
			info.NonFreeSprite,
			info.data.isFree,
			info.sprite,
			info.data.KeyBoard_Position,
			(KeyParticle k) => {
				if (ParticlesAnimating_ToIgnore.Contains (info.data.KeyBoard_Position)) {
					ParticlesAnimating_ToIgnore.Remove (info.data.KeyBoard_Position);	
				} else {
					ParticlesAnimating.Remove (info.data.KeyBoard_Position);
				}
				AnimationEnded_Listener (k);
			}
		);
	}
}
