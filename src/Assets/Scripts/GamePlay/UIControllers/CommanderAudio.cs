// The game's dialogue line record (missing from the decompile): text, icon name and audio name from Dialogue.xml.
public class CommanderAudio
{
	/// <summary>
	/// All three stay null until set. The getters return exactly what was set, with no defaults.
	/// </summary>
	string _text, _iconName, _audio;

	public string GetDialogueText() { return _text; }
	public void SetDialogueText(string text) { _text = text; }

	public string GetDialogueIconName() { return _iconName; }
	public void SetDialogueIconName(string iconName) { _iconName = iconName; }

	public string GetDialogueAudio() { return _audio; }
	public void SetDialogueAudio(string audio) { _audio = audio; }
}
