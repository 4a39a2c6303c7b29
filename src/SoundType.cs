/// <summary>
/// The value is the index of the clip in BattleManager.clip.
/// </summary>
public enum SoundType
{
    Crash,
    Guse
}
