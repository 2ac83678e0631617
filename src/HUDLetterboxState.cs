/// <summary>
/// Letterbox state is Off or On, with Off as the zero default.
/// </summary>
public enum HUDLetterboxState {
	Off,
	On
}
