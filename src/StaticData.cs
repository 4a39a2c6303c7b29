/*
 * Loads read-only config tables and the player's save. InitInfo runs the two loaders once.
 * InitArchive reads persistentInfo.json and keeps it if its FileVersion matches; otherwise it
 * writes a fresh default save. LoadInfo then reads each JSON array from Resources/Config, named
 * after its type, into an ID-keyed dictionary. Saving serializes the whole PlayerInfo with LitJson
 * and overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class StaticData:Singleton2<StaticData>
{
      // 存档文件路径
      public readonly string ArchiveFilePath = Application.persistentDataPath + "/persistentInfo.json";
      // 静态文件的位置
      private readonly string ConfigPath = "Config/";
      /// <summary>
      /// Changing this value replaces every existing save with the defaults on the next
      /// InitArchive.
      /// </summary>
      private readonly float FileVersion = 1.9f;
      //静态表单
      private Dictionary<int,LevelInfo> levelInfoDic = new Dictionary<int, LevelInfo>();
      private Dictionary<int,PropShopInfo> propShopInfoDic = new Dictionary<int, PropShopInfo>();
      private Dictionary<int,BallInfo> ballInfoDic = new Dictionary<int, BallInfo>();
      private Dictionary<int,SkinInfo> skinInfoDic = new Dictionary<int, SkinInfo>();
      private Dictionary<int,DialInfo> dialInfoDic = new Dictionary<int, DialInfo>();
      //存档数据
      private PlayerInfo playerInfo;

      public void InitInfo()
      {
        // The guard keeps a second call from reloading the tables, where Dictionary.Add would
        // throw on the repeated keys.
        if(playerInfo!=null)
        {
          return;
        }
        InitArchive();
        LoadInfo();
      }
      //初始化存档
			public void InitArchive()
      {
          //确认存档是否存在
          GetPlayerInfo();    //读取玩家数据
          if(playerInfo != null)
          {
            // A version mismatch falls through and replaces the old save, losing its progress.
            if (playerInfo.FileVersion == FileVersion) {
              return;
            }else {
              Debug.Log("存档版本不一样，重新存档");
            }
          }
          //没有获取数据则生成数据，并存储
          playerInfo = new PlayerInfo {
            FileVersion = FileVersion,
            Gold = 100,
            IsShake = false,
            BallInfo = new ModelInfo {
              Exp = 0,
              Grade = 1,
              Level = 1,
              BestLevel = 0,
              Score = 0,
              BestScore = 0,
              SmokeBallCount = 1,
              HeavyBallCount = 1,
            },
            CubeInfo = new ModelInfo {
              Exp = 0,
              Grade = 1,
              Level = 1,
              BestLevel = 0,
              Score = 0,
              BestScore = 0,
              SmokeBallCount = 1,
              HeavyBallCount = 1,
            },
            CubeSZInfo = new ModelInfo {
              Exp = 0,
              Grade = 1,
              Level = 1,
              BestLevel = 0,
              Score = 0,
              BestScore = 0,
              SmokeBallCount = 1,
              HeavyBallCount = 1,
            },
            SelectBallID  =201,
            SelectSkinID = 301,
            BallIDList = new List<int> { 201 },
            SkinIDList = new List<int> { 301 },
          };
          SavePlayerInfo();
      }
      //加载数据
      public void LoadInfo()
      {
        // typeof(T).ToString() gives the type name, so this reads Resources/Config/LevelInfo. IDs
        // must be unique within a table, because Add throws on a repeated key.
        LevelInfo[] levelInfos = LoadInfo<LevelInfo>(ConfigPath,typeof(LevelInfo).ToString());
        for (int i = 0; i < levelInfos.Length; i++) {
          levelInfoDic.Add(levelInfos[i].ID,levelInfos[i]);
        }
        PropShopInfo[] propShopInfos = LoadInfo<PropShopInfo>(ConfigPath,typeof(PropShopInfo).ToString());
        for (int i = 0; i < propShopInfos.Length; i++) {
          propShopInfoDic.Add(propShopInfos[i].ID,propShopInfos[i]);
        }
        BallInfo[] ballInfos = LoadInfo<BallInfo>(ConfigPath,typeof(BallInfo).ToString());
        for (int i = 0; i < ballInfos.Length; i++) {
          ballInfoDic.Add(ballInfos[i].ID,ballInfos[i]);
        }
        SkinInfo[] skinInfos = LoadInfo<SkinInfo>(ConfigPath,typeof(SkinInfo).ToString());
        for (int i = 0; i < skinInfos.Length; i++) {
          skinInfoDic.Add(skinInfos[i].ID,skinInfos[i]);
        }
        DialInfo[] dialInfos = LoadInfo<DialInfo>(ConfigPath,typeof(DialInfo).ToString());
        for (int i = 0; i < dialInfos.Length; i++) {
          dialInfoDic.Add(dialInfos[i].ID,dialInfos[i]);
        }

      }
      //加载静态数据
      public T[] LoadInfo<T>(string path,string name)
      {
        TextAsset jsonObj = null;
        // Resources.Load takes the path without a file extension.
        jsonObj = Resources.Load(path+name) as TextAsset;
        if (jsonObj!=null) {
          return JsonMapper.ToObject<T[]>(jsonObj.text);
        }else
        {
          return null;
        }
      }
      //获取玩家信息
      public PlayerInfo GetPlayerInfo()
      {
        // A missing or unreadable file leaves the field null, so the next call tries the disk
        // again.
        if (playerInfo == null) {
          playerInfo = LoadPlayerInfo(ArchiveFilePath);
        }
        return playerInfo;
      }
      //存储玩家信息
      public void SavePlayerInfo()
      {
        SavePlayerInfo(ArchiveFilePath,playerInfo);
      }
      //存储玩家信息
      public void SavePlayerInfo(string filePath, PlayerInfo info)
      {
        string fileContent = JsonMapper.ToJson(info);
        // CreateText creates or truncates the file, so each save fully replaces the previous one.
        StreamWriter fw = new FileInfo(filePath).CreateText();
        try {
          fw.WriteLine(fileContent);
          fw.Close();
          fw.Dispose();
        }catch  {
          Debug.Log("存档失败");
        }
      }
      //读取数据
      public PlayerInfo LoadPlayerInfo(string filePath)
      {
          PlayerInfo info = null;
          if (!File.Exists(filePath)) {
              return null;
          }
          StreamReader reader = new StreamReader(filePath);
          if (reader == null) {
              return null;
          }
          try {
              String line = reader.ReadToEnd();
              // An empty file or a parse error yields null, which makes InitArchive write a
              // default save.
              if (line.Length > 0) {
                  info = LitJson.JsonMapper.ToObject<PlayerInfo>(line);
              }
          }catch {
              Debug.Log("读档错误");
          }
          reader.Close();
          reader.Dispose();
          return info;
      }
      //得到升级所需的积分
      public int GetScore(int Id)
      {
        int score = 0;
        if (levelInfoDic.ContainsKey(Id)) {
          score = levelInfoDic[Id].Score;
        }else {
          // A grade past the table uses the entry whose key equals the table's row count minus
          // one.
          score = levelInfoDic[levelInfoDic.Count-1].Score;
        }
        return score;
      }
      //获得商店道具的列表
      public List<PropShopInfo> GetPropShopInfoList()
      {
        // These lists come from the dictionaries that LoadInfo fills, so they are empty until it
        // runs.
        return propShopInfoDic.GetValueList();
      }
      //获取球球列表
      public List<BallInfo> GetBallInfoList()
      {
        return ballInfoDic.GetValueList();
      }
      public List<SkinInfo> GetSkinInfoList()
      {
        return skinInfoDic.GetValueList();
      }
      public List<DialInfo> GetDialInfoList()
      {
        return dialInfoDic.GetValueList();
      }
      //获取相应球球的信息
      public BallInfo GetBallInfo(int id)
      {
        BallInfo info = null;
        if (ballInfoDic.ContainsKey(id)) {
          info = ballInfoDic.TryGet(id);
        }else {
          // An unknown ID logs the message and returns null.
          Debug.Log("没有找到对应球信息");
        }
        return info;
      }
      public SkinInfo GetSkinInfo(int id)
      {
        SkinInfo info = null;
        if (skinInfoDic.ContainsKey(id)) {
          info = skinInfoDic.TryGet(id);
        }else {
          Debug.Log("没有找到对应球信息");
        }
        return info;
      }
}
