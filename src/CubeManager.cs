using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class CubeManager : Singleton2<CubeManager>
{
	public Cube Create()
	{
		GameObject gameObject;
		if (BattleManager.Instance.gameType == GameType.BallSZ)
		{
			gameObject = MonoSingleton<ObjectPool>.Instance.Spawn("Ball", string.Empty, null);
		}
		else
		{
			gameObject = MonoSingleton<ObjectPool>.Instance.Spawn("Cube", string.Empty, null);
		}
		Cube component = gameObject.GetComponent<Cube>();
		this.AddCube(component);
		return component;
	}

	public List<Cube> GetCubeList()
	{
		return this.cubeList;
	}

	/// <summary>
	/// Duplicates are ignored and logged, so each piece is listed only once.
	/// </summary>
	public void AddCube(Cube enemy)
	{
		if (!this.cubeList.Contains(enemy))
		{
			this.cubeList.Add(enemy);
			return;
		}
		Debug.Log("重复添加");
	}

	public void RemoveCube(Cube enemy)
	{
		if (this.cubeList.Contains(enemy))
		{
			this.cubeList.Remove(enemy);
			return;
		}
		Debug.Log("删除失败");
	}

	/// <summary>
	/// Returns every piece at or below the given level, not only that level.
	/// </summary>
	public List<Cube> GetCubeInLevelList(int level)
	{
		List<Cube> list = new List<Cube>();
		for (int i = 0; i < this.cubeList.Count; i++)
		{
			if (this.cubeList[i].levelNum <= level)
			{
				list.Add(this.cubeList[i]);
			}
		}
		return list;
	}

	public void CleanAllCube()
	{
		this.cubeList.Clear();
	}

	private List<Cube> cubeList = new List<Cube>();
}
