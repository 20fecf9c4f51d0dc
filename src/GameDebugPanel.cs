/*
 * A debug overlay that shows the current session's level ID, both image names and the word, and
 * turns an image's backing red when its sprite is missing. It hides its own object in Awake. Start
 * takes the controller from GameController_Template.i and fills the fields through a coroutine
 * that waits for the end of the frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameDebugPanel : MonoBehaviour {

	[SerializeField] Text LevelText;       
	[SerializeField] Text WORD;
	[SerializeField] Text IMG1_Text;
	[SerializeField] Text IMG2_Text;
	[SerializeField] Image IMG1_back;
	[SerializeField] Image IMG2_back;
	[SerializeField] Image IMG1;
	[SerializeField] Image IMG2;

	GameController gameController;

	/// <summary>
	/// Start runs only if something activates the object after this.
	/// </summary>
	void Awake () {
		DeactivateMe ();
	}

	void Start () {
		gameController = GameController_Template.i;
        
		if (gameController == null) {
			DeactivateMe ();
		}

		// Waiting for the end of the frame lets the other Start methods of this frame run before
		// currentSession and the sprites are read.
		StartCoroutine (_waitEndFrame (() => {
			LevelText.text = "Level: " + gameController.currentSession.Parameters.ID;
			IMG1_Text.text = gameController.currentSession.Parameters.Image1;
			IMG2_Text.text = gameController.currentSession.Parameters.Image2;
			// A null sprite is flagged by tinting that image's backing red.
			if (IMG1.sprite == null) {
				IMG1_back.color = Color.red;
			}
			if (IMG2.sprite == null) {
				IMG2_back.color = Color.red;
			}
			WORD.text = gameController.currentSession.Parameters.Word;
		})
		);
	}
		
	void DeactivateMe () {
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Yields once on WaitForEndOfFrame, then invokes act unless it is null.
	/// </summary>
	IEnumerator _waitEndFrame (Action act) {
		yield return new WaitForEndOfFrame ();
		if (act != null)
			act ();
	}
}
