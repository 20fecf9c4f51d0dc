/*
 * Sends text, or a captured screen region saved as a PNG, to NativeShare. The screenshot path
 * toggles the given objects and waits for the end of the frame so the frame is fully rendered
 * before pixels are read. It then shares the image and flips the objects back.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public abstract class Share_Template : MonoBehaviour
{

	public static void Share(string subject, string title, string text)
	{
		NativeShare nativeshare = new NativeShare();
		nativeshare.SetSubject(subject);
		nativeshare.SetText(text);
		nativeshare.SetTitle(title);
		nativeshare.Share();
	}

	public void ShareScreenshot(GameObject[] DeactivateObjects, GameObject[] ActiveObjects, string subject, string title, string text, int Width = -1, int Height = -1, int x = 0, int y = 0)
	{
		// An out-of-range size falls back to the full screen and an out-of-range offset to 0; e.g.
		// the defaults -1, -1, 0, 0 capture the whole screen.
		if (Width <= 0 || Width > Screen.width) Width = Screen.width;
		if (Height <= 0 || Height > Screen.height) Height = Screen.height;
		if (x < 0 || x > Screen.width) x = 0;
		if (y < 0 || y > Screen.height) y = 0;

		if (DeactivateObjects != null)
		{
			for (int i = 0; i < DeactivateObjects.Length; i++)
			{
				DeactivateObjects[i].SetActive(false);
			}

		}

		if (ActiveObjects != null)
		{
			for (int i = 0; i < ActiveObjects.Length; i++)
			{
				ActiveObjects[i].SetActive(true);
			}
		}

		void captureAndShare() {
			Texture2D screenImage = new Texture2D(Width, Height, TextureFormat.RGB24, false);
			screenImage.ReadPixels(new Rect(x, y, Width, Height), 0, 0);
			screenImage.Apply();

			// Fixed file name, so each screenshot overwrites the previous one.
			string imagePath = Path.Combine(Application.temporaryCachePath, "share.png");
			File.WriteAllBytes(imagePath, screenImage.EncodeToPNG());
			Destroy(screenImage);

			new NativeShare()
				.AddFile(imagePath)
				.SetTitle(title)
				.SetSubject(subject)
				.SetText(text)
				.Share();


			// Restores by inverting the earlier toggle, which presumes the hidden objects started
			// active and the shown ones started inactive.
			if (DeactivateObjects != null)
			{
				for (int i = 0; i < DeactivateObjects.Length; i++)
				{
					DeactivateObjects[i].SetActive(true);
				}
			}

			if (ActiveObjects != null)
			{
				for (int i = 0; i < ActiveObjects.Length; i++)
				{
					ActiveObjects[i].SetActive(false);
				}
			}

		}
		StartCoroutine(_afterEndOfFrame(captureAndShare));
	}

	/// <summary>
	/// Defers the action until rendering of the current frame has finished.
	/// </summary>
	protected IEnumerator _afterEndOfFrame(System.Action act)
	{
		yield return new WaitForEndOfFrame();
		if (act != null) act();
	}
}
