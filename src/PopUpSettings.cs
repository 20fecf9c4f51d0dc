/*
 * A ScriptableObject that holds the pop-up prefab and preset lists, with helpers that list
 * aliases, keep aliases distinct and look entries up by alias. The alias "Default" is reserved for
 * entries flagged as default. GetPreset falls back to the "Default" preset, then to a new
 * PopUpPreset.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PopUpSettings : ScriptableObject {
	[SerializeField, HideInInspector] public List<PopUpPrefab> Prefabs;
	[SerializeField, HideInInspector] public List<PopUpPreset> Presets;

	public PopUpSettings () {
		Prefabs = new List<PopUpPrefab> ();
		Presets = new List<PopUpPreset> ();
	}
	/// <summary>
	/// Shares ps's list instances instead of copying them, so edits show up in both.
	/// </summary>
	public PopUpSettings (PopUpSettings ps) {
		Prefabs = ps.Prefabs;
		Presets = ps.Presets;
	}

	public string[] GetAllPrefabAlias () {
		string[] res = new string[Prefabs.Count];
		for (int i = 0; i < Prefabs.Count; i++) {
			res [i] = Prefabs [i].Alias;
		}
		return res;
	}
	public string[] GetAllPresetsAlias () {
		string[] res = new string[Presets.Count];
		for (int i = 0; i < Presets.Count; i++) {
			res [i] = Presets [i].Alias;
		}
		return res;
	}
	/// <summary>
	/// Renames a non-default "Default" first, then suffixes later duplicates with a counter. For
	/// example, A, A, A becomes A, A1, A2.
	/// </summary>
	public void CheckDoubleNames_Prefabs () {
		for (int i = 0; i < Prefabs.Count; i++) {
			if (!Prefabs [i].IsDefault && Prefabs [i].Alias == "Default") {
				Prefabs [i].Alias = "CannotBeDefault";
			}
		}
		for (int i = 0; i < Prefabs.Count; i++) {
			string alias = Prefabs [i].Alias;
			if (i < Prefabs.Count - 1) {
				int count = 1;
				for (int j = i + 1; j < Prefabs.Count; j++) {
					if (alias == Prefabs [j].Alias) {
						Prefabs [j].Alias += count;
						count++;
					}
				}
			}
		}
	}
	/// <summary>
	/// Same two passes as CheckDoubleNames_Prefabs, applied to Presets using _IsDefault.
	/// </summary>
	public void CheckDoubleNames_Presets () {
		for (int i = 0; i < Presets.Count; i++) {
			if (!Presets [i]._IsDefault && Presets [i].Alias == "Default") {
				Presets [i].Alias = "CannotBeDefault";
			}
		}
		for (int i = 0; i < Presets.Count; i++) {
			string alias = Presets [i].Alias;
			if (i < Presets.Count - 1) {
				int count = 1;
				for (int j = i + 1; j < Presets.Count; j++) {
					if (alias == Presets [j].Alias) {
						Presets [j].Alias += count;
						count++;
					}
				}
			}
		}
	}
	/// <summary>
	/// Counts the other presets whose alias matches newName once trailing digits are stripped, and
	/// appends that count. For example, with "Popup" and "Popup1" present and index -1, the result
	/// is "Popup2". index -1 compares against every entry, while a valid index skips that entry.
	/// </summary>
	public string CheckPresetName (int index, string newName) {
		int count = 0; 
		for (int i = 0; i < Presets.Count; i++) {
			if (index >= 0 && Presets [index] == Presets [i])
				continue;
			string s1 = RemoveNumbers (newName);
			string s2 = RemoveNumbers (Presets [i].Alias);
			if (s1 == s2) {
				count++;
			}
		}
		if (count > 0) {
			newName += count;
		}
		return newName;
	}

	/// <summary>
	/// Strips one trailing run of digits, so "Box12" becomes "Box" and "Box" stays unchanged.
	/// </summary>
	string RemoveNumbers (string s) {
		string pattern = @"\d+$";
		Regex regex = new Regex (pattern);
		return regex.Replace (s, string.Empty);
	}

	/// <summary>
	/// Prefab counterpart of CheckPresetName.
	/// </summary>
	public string CheckPrefabName (int index, string newName) {
		int count = 0; 
		for (int i = 0; i < Prefabs.Count; i++) {
			if (index >= 0 && Prefabs [index] == Prefabs [i])
				continue;
			string s1 = RemoveNumbers (newName);
			string s2 = RemoveNumbers (Prefabs [i].Alias);
			if (s1 == s2) {
				count++;
			}
		}
		if (count > 0) {
			newName += count;
		}
		return newName;
	}

	/// <summary>
	/// Returns null only when the list is null. The recursion stops because a missing "Default"
	/// yields a new PopUpPreset, which is not added to Presets.
	/// </summary>
	public PopUpPreset GetPreset (string alias) {
		if (Presets == null)
			return null;
		
		PopUpPreset res = null;
		for (int i = 0; i < Presets.Count; i++) {
			if (Presets [i].Alias == alias) {
				res = Presets [i];
				break;
			}
		}
		if (res == null) {
			if (alias != "Default") {
				res = GetPreset ("Default");
			} else {
				res = new PopUpPreset ();
			}
		}
			
		return res;
	}
	/// <summary>
	/// Unlike GetPreset, there is no fallback: an unknown alias gives null.
	/// </summary>
	public PopUpPrefab GetPrefab (string alias) {
		if (Prefabs == null)
			return null;
		
		PopUpPrefab res = null;
		for (int i = 0; i < Prefabs.Count; i++) {
			if (Prefabs [i].Alias == alias) {
				res = Prefabs [i];
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Looks at aliases only and ignores the IsDefault flags.
	/// </summary>
	public bool IsDefaultInPresets () {
		for (int i = 0; i < Presets.Count; i++) {
			if (Presets [i].Alias == "Default") {
				return true;
			}
		}
		return false;
	}
	public bool IsDefaultInPrefabs () {
		for (int i = 0; i < Prefabs.Count; i++) {
			if (Prefabs [i].Alias == "Default") {
				return true;
			}
		}
		return false;
	}

}
