// Stand-in for the NativeShare plugin's NativeShare class: the device's share sheet. What would be
// shared is recorded for the host (and so logged).
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
	string subject = "", text = "", title = "";
	readonly List<string> files = new List<string>();

	public NativeShare AddFile(string filePath)
	{
		files.Add(filePath);
		return this;
	}

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text;
		return this;
	}

	public NativeShare SetTitle(string title)
	{
		this.title = title;
		return this;
	}

	public void Share()
	{
		string line = "title=" + title + " subject=" + subject + " text=" + text + " file=" + string.Join(",", files);
		Engine.Record("share", line);
	}
}
