/*
 * Plain data records. StaticData loads the config rows (BallInfo, DialInfo, LevelInfo,
 * PropShopInfo, SkinInfo) from JSON tables. PlayerInfo is the saved archive: shared gold, owned
 * IDs and selections, plus one ModelInfo per game mode.
 */
using System.Collections.Generic;

public class BallInfo
{
  public int ID;
  public string IconName;
  public string PrefabName;
}
/// <summary>
/// Stores one cube's level, position and rotation components; the mode's ModelInfo keeps a list of
/// these.
/// </summary>
[System.Serializable]
public class CubeInfo
{
  public int level;
  public float x;
  public float y;
  public float z;
  public float rotationX;
  public float rotationY;
  public float rotationZ;
}
public class DialInfo
{
  public int ID;
  public AwardType AwardType;
  /// <summary>
  /// DialPanel uses Num both as the amount granted and as the number of icons spawned.
  /// </summary>
  public int Num;
}
public class LevelInfo
{
  public int ID;
  /// <summary>
  /// The Exp a player needs to leave grade ID, compared in GameData.AddScore and the HUD progress
  /// bar.
  /// </summary>
  public int Score;
}

public class ModelInfo
{
  //主信息
  public int Exp;//经验
  public int Grade;//等级
  public int BestLevel;//单局最好关卡数
  public int Level;//当前关卡数
  public int Score;//分数
  public int BestScore;//最好分数
  public int SmokeBallCount;//扰乱球数量
  public int HeavyBallCount;//怪物球数量
  public List<CubeInfo> CubeDataList;//立方体信息列表
}

public class PlayerInfo
{
  //基础信息
  public float FileVersion;//文件版本
  /// <summary>
  /// Holds the DateTime string written at the last revive; the two-hour cooldown counts from it.
  /// </summary>
  public string ResurgenceTime;//下次复活时间
  public bool IsShake;//是否震动
  //球模式信息
  public int Gold;//金币数量
  public ModelInfo BallInfo;
  public ModelInfo CubeInfo;
  public ModelInfo CubeSZInfo;
  public int SelectBallID;
  public int SelectSkinID;
  public List<int> BallIDList;
  public List<int> SkinIDList;
}

public class PropShopInfo
{
  public int ID;
  public int SmokeBallCount;
  public int HeavyBallCount;
  public string Price;
}

public class SkinInfo
{
  public int ID;
  public string IconName;
  public string TexturesName;
}
