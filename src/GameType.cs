/// <summary>
/// Game modes; Normal is another name for levelMode, so the two compare equal.
/// </summary>
public enum GameType
{
	levelMode,
	DedaronMode,
	Normal = levelMode,
}
