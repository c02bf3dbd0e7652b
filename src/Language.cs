/// <summary>
/// The strings of one language.
/// </summary>
public class Language {
	public Language(string path, string language, bool unused) {
	}

	public void setLanguage(string path, string language) {
	}

	public string getString(string key) {
		return key;
	}
}
