/// <summary>
/// Lists the four game modes by name: Ball, Cube, CubeSZ and BallSZ.
/// </summary>
public enum GameType
{
    Ball,
    Cube,
    CubeSZ,
    BallSZ
}
