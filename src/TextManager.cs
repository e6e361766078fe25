using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives every message and label in the decided language; the texts file holds a line a key:
/// key, English and Chinese, split by tabs.
/// </summary>
[System.Serializable]
public class TextManager : MonoBehaviour
{
	public TextAsset textFile;
	public string decidedLanguage;
	private Dictionary<string, string> texts;

	// Decided in Awake so PlayerInfo and TextHelper find it in their Start.
	public virtual void  Awake()
	{
		SystemLanguage language = Application.systemLanguage;
		if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional) decidedLanguage = "CN";
		else decidedLanguage = "EN";

		// Column 1 is English and column 2 Chinese.
		int column = decidedLanguage == "CN" ? 2 : 1;
		texts = new Dictionary<string, string>();
		foreach (string line in textFile.text.Split('\n'))
		{
			string[] cells = line.TrimEnd('\r').Split('\t');
			if (cells.Length > column) texts[cells[0]] = cells[column];
		}
	}

	/// <summary>
	/// A key the file lacks comes back as it was, so a label keeps its scene text.
	/// </summary>
	public virtual string RequestText( string key )
	{
		string text;
		if (texts.TryGetValue(key, out text)) return text;
		return key;
	}
}
