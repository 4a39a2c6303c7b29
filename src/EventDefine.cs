//事件定义
public  static class EventDefine
{
    /// <summary>
    /// Fields are static readonly rather than const, so they cannot appear as switch case labels.
    /// </summary>
    public static readonly int GameStart=1001; //游戏开始
    public static readonly int GameVictory=1002; //游戏胜利
    public static readonly int GameDefeated = 1003; //游戏失败


    public static readonly int LevelStart = 1004; //关卡开始

    public static readonly int BossStart = 1005; //boss开始

    public static readonly int GameEnd = 1006; //游戏结束

    /// <summary>
    /// Codes in the 2000s cover deaths and revival, and the 3000s cover video ad results.
    /// </summary>
    public static readonly int EnemyDie = 2001; //怪物死亡
    public static readonly int PlayerDie = 2002; // 玩家死亡

    public static readonly int PlayerResurgence = 2003; //玩家复活
    public static readonly int CancelResurgence = 2004; //玩家取消复活
    public static readonly int VideoAdSuccess = 3001; //视频成功
    public static readonly int VideoAdFailure = 3002; //视频失败
}
