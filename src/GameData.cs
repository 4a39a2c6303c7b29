/*
 * Wraps the saved PlayerInfo for the game, and most changes go through it, save the whole archive
 * through StaticData and refresh GamePanel. ModelInfo picks one of three per-mode records from
 * BattleManager.gameType. Score, grade, level and prop counts are therefore kept per mode, while
 * gold, owned balls and skins are shared. The revive cooldown is measured from a timestamp string
 * stored in the save.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData:Singleton2<GameData>
{
  /// <summary>
  /// The cooldown is in seconds: 7200, two hours.
  /// </summary>
  private int cd = 60 * 60 * 2;

  private PlayerInfo playerInfo;
  public PlayerInfo PlayerInfo
  {
    get
    {
      if (playerInfo == null) {
        // Loaded lazily from StaticData on first access, then cached.
        playerInfo = Singleton2<StaticData>.Instance.GetPlayerInfo();
      }
      return playerInfo;
    }
  }
  public ModelInfo ModelInfo
  {
    get {
      if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Ball)
      {
        return PlayerInfo.BallInfo;
      }else if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Cube)
      {
        return PlayerInfo.CubeInfo;
      }else//CubeSZ
      {
        return PlayerInfo.CubeSZInfo;
      }
    }
  }
  public bool IsResurgenceCD{
    get{
      if (GetResurgenceCD()!="00:00") {
        return false;
      }
      return true;
    }
  }
  //关卡升级
  public void AddScore(int level)
  {
    // Exp rises by one per call whatever level adds. When it reaches the need for the current
    // grade, it resets, Grade rises and BattleManager passes the barrier. With a need of 3, the
    // third call levels up.
    ModelInfo.Score += level;
    if (ModelInfo.Score > ModelInfo.BestScore) {
      ModelInfo.BestScore = ModelInfo.Score;
    }
    ModelInfo.Exp++;
    int NeedExp = Singleton2<StaticData>.Instance.GetScore(ModelInfo.Grade);
    if (ModelInfo.Exp >= NeedExp) {
      ModelInfo.Exp = 0;
      ModelInfo.Grade++;
      MonoSingleton<BattleManager>.Instance.PassBarrier();
    }
    UIManager.Instance.GamePanel.UpdateUI();
    Save();
  }
  //金币的获取
  public void AddGold(int num)
  {
    PlayerInfo.Gold += num;
    Save();
  }
  //是否有足够的金币
  public bool GetIsHaveGold(int num)
  {
    if (PlayerInfo.Gold >= num)
    {
      return true;
    }else
    {
      return false;
    }
  }
  //金币的消耗
  public bool UseGold(int num)
  {
    if (GetIsHaveGold(num) == true)
    {
      PlayerInfo.Gold -= num;
      UIManager.Instance.GamePanel.UpdateUI();
      Save();
      return true;
    }else
    {
      return false;
    }
  }
  //分数清零
  public void CleanScore()
  {
    ModelInfo.Score = 0;
    UIManager.Instance.GamePanel.UpdateUI();
    Save();
  }
  public void CleanBestLevel()
  {
    ModelInfo.BestLevel = 0;
    UIManager.Instance.GamePanel.UpdateUI();
    Save();
  }
  //存档
  public void Save()
  {
    Singleton2<StaticData>.Instance.SavePlayerInfo();
  }
  //使用扰乱球
  public bool UseSmokeBall()
  {
    if (ModelInfo.SmokeBallCount > 0)
    {
      ModelInfo.SmokeBallCount--;
      UIManager.Instance.GamePanel.UpdateUI();
      Save();
      return true;
    }else {
      return false;
    }
  }
  //使用怪物球
  public bool UseHeavyBall()
  {
    if (ModelInfo.HeavyBallCount > 0)
    {
      ModelInfo.HeavyBallCount--;
      UIManager.Instance.GamePanel.UpdateUI();
      Save();
      return true;
    }else {
      return false;
    }
  }
  //增加扰乱球
  public void AddSmokeBall(int count = 1)
  {
    // A count of zero returns without saving or redrawing; other values, negative included, are
    // applied.
    if (count == 0)
    {
      return;
    }
    ModelInfo.SmokeBallCount += count;
    Save();
    UIManager.Instance.GamePanel.UpdateUI();
  }
  //增加怪物球
  public void AddHeavyBall(int count = 1)
  {
    if (count == 0)
    {
      return;
    }
    ModelInfo.HeavyBallCount += count;
    Save();
    UIManager.Instance.GamePanel.UpdateUI();
  }
  //增关卡
  public void AddLevel()
  {
    ModelInfo.Level++;
    Save();
  }
  public void ReopenLevel()
  {
    ModelInfo.Level = 1;
    Save();
  }
  //增皮肤
  public void AddSkin(int id)
  {
    // AddSkin and AddBall do not save, so the new entry persists only when a later call saves.
    if (PlayerInfo.SkinIDList.Contains(id) == false)//玩家没有这个皮肤
    {
      PlayerInfo.SkinIDList.Add(id);
    }
  }
  //增球
  public void AddBall(int id)
  {
    if (PlayerInfo.BallIDList.Contains(id) == false)//玩家没有这个球
    {
      PlayerInfo.BallIDList.Add(id);
    }
  }
  //修改选择的球
  public void SelectBall(int id)
  {
    PlayerInfo.SelectBallID = id;
    Save();
  }
  //修改选择的皮肤
  public void SelectSkin(int id)
  {
    PlayerInfo.SelectSkinID = id;
    Save();
  }
  //记录下次复活时间
  public void WriteNowTime()
  {
    // Stores the revive moment itself; GetResurgenceCD counts two hours from it.
    PlayerInfo.ResurgenceTime = System.DateTime.Now.ToString();
    Save();
  }
  //返回下次复活时间
  public string GetResurgenceCD()
  {
    // A save that never revived holds null, which converts to DateTime.MinValue, so the cooldown
    // is already over.
    System.DateTime oldTime = System.Convert.ToDateTime(PlayerInfo.ResurgenceTime);
    System.TimeSpan ts1 = System.DateTime.Now-oldTime;
    // The remaining time is formatted as hours and minutes from a zero DateTime. For example, 5400
    // s elapsed leaves 1800 s, which shows as "00:30". Under a minute left already formats as
    // "00:00", which IsResurgenceCD treats as ready.
    if (ts1.TotalSeconds>cd) {
      return "00:00";
    }else   {
      double ts2 = cd-ts1.TotalSeconds;
      return new System.DateTime().AddSeconds(ts2).ToString("HH:mm");
    }
  }
  public void SetVibrate(bool onoff)
  {
    // Writes the save only when the setting actually changes.
    if (PlayerInfo.IsShake != onoff) {
      PlayerInfo.IsShake = onoff;
      Save();
    }
  }
  //存储立方体信息
  public void SaveCubeInfo(List<CubeInfo> list)
  {
    // Replaces the current mode's cube list reference, then saves.
    ModelInfo.CubeDataList = list;
    Save();
  }

}
