using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The strings of one language, read from Resources/&lt;path or Languages&gt;/&lt;language&gt;.txt, one
/// "key=translation" a line. The keys are the English texts, so English needs no file; a key with
/// no translation is given back as it is.
/// </summary>
public class Language {
	private Dictionary<string, string> strings = new Dictionary<string, string>();
	private string current;

	public Language(string path, string language, bool unused) {
		setLanguage(path, language);
	}

	public void setLanguage(string path, string language) {
		if (language == current)
			return;
		current = language;
		strings.Clear();
		if (string.IsNullOrEmpty(language))
			return;
		TextAsset file = Resources.Load((string.IsNullOrEmpty(path) ? "Languages" : path) + "/" + language) as TextAsset;
		if (file == null)
			return;
		foreach (string line in file.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq > 0 && !line.StartsWith("#"))
				strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	public string getString(string key) {
		string value;
		return key != null && strings.TryGetValue(key, out value) ? value : key;
	}
}
