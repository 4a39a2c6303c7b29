/// <summary>
/// Lists the three award kinds: gold, smoke balls and heavy balls.
/// </summary>
public enum AwardType
{
    Gold,
    SmokeBall,
    HeavyBall
}
