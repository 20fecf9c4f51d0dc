/*
 * In play mode, sets the attached Canvas's worldCamera to the Camera on PopUp_Template.i's object.
 * In edit mode it only caches the Canvas in a serialized field.
 */
using UnityEngine;



[RequireComponent(typeof(Canvas))]
[ExecuteInEditMode]
public class changeCanvasCameraToPopUp : MonoBehaviour {

	[HideInInspector, SerializeField] Canvas myCanvas;

	/// <summary>
	/// Any missing piece (the canvas, PopUp_Template.i or its camera) leaves worldCamera unchanged.
	/// </summary>
	void Awake () {
		if (!Application.isPlaying)
			return;
		
		if (myCanvas == null)
			Reference ();

		if (myCanvas == null)
			return;
		
		if (PopUp_Template.i == null)
			return;

		Camera cam = PopUp_Template.i.gameObject.GetComponent<Camera>();
		if (cam == null)
			return;
		
		myCanvas.worldCamera = cam;
	}

	void OnEnable () {
		if (Application.isPlaying)
			return;
		Reference ();
	}
	void Reference () {
		myCanvas = GetComponent<Canvas> ();
	}
}
