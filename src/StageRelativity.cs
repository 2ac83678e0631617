/// <summary>
/// Three stage positions, numbered Beginning 0, Middle 1 and End 2.
/// </summary>
public enum StageRelativity {
	Beginning,
	Middle,
	End
}
