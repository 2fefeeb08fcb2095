/// <summary>
/// A shared sound volume, starting at 1 for full.
/// </summary>
public class SettingSoundMusic
{
    public static float volumSound = 1f;
}
