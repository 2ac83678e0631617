// The start: does the engine's part (builds the scenes, runs the frames, reads typed commands).
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
