/*
 * A serializable entry naming a pop-up prefab by alias. It records how many instances to set up
 * and whether it is the default entry.
 */
using UnityEngine;

[System.Serializable]
public class PopUpPrefab {

	public string Alias;
	public GameObject Prefab;
	public int PopUpsToInitialize;
	public bool IsDefault;

	public PopUpPrefab () {
		Alias = "New Prefab";
		Prefab = null;
		PopUpsToInitialize = 2;
		IsDefault = false;
	}
	/// <summary>
	/// Loads PopUpPrefabs/PopUpObject from Resources. Prefab stays null if nothing is found at that
	/// path.
	/// </summary>
	public PopUpPrefab (bool isDefault) {
		Alias = "Default";
		Prefab = Resources.Load<GameObject> ("PopUpPrefabs/PopUpObject");
		PopUpsToInitialize = 2;
		IsDefault = isDefault;
	}
	/// <summary>
	/// Copies every field, and the copy shares the same Prefab reference.
	/// </summary>
	public PopUpPrefab (PopUpPrefab pup) : this (pup.Alias, pup.Prefab, pup.PopUpsToInitialize, pup.IsDefault) {}
	public PopUpPrefab (string alias, GameObject prefab, int popUpsToInitialize, bool isDefault) {
		Alias = alias;
		Prefab = prefab;
		PopUpsToInitialize = popUpsToInitialize;
		IsDefault = isDefault;
	}
}
