/// <summary>
/// The values SaveLoad reads from PlayerPrefs, shared by the Menu and Game scenes.
/// </summary>
public static class VariableManager
{
	public static int firstRun;
	public static bool music;
	public static int topScore;
	public static int bestScore;
	public static int currentScore;
	public static bool continueGame;
}
