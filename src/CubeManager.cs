/*
 * Keeps the list of live pieces. Create spawns a "Ball" or "Cube" prefab from the pool by game
 * mode and registers it, and BattleManager reads, filters and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class CubeManager : Singleton2<CubeManager>
{
	public Cube Create()
	{
		GameObject cubeObject;
		if (BattleManager.Instance.gameType == GameType.BallSZ)
		{
			cubeObject = MonoSingleton<ObjectPool>.Instance.Spawn("Ball", string.Empty, null);
		}
		else
		{
			cubeObject = MonoSingleton<ObjectPool>.Instance.Spawn("Cube", string.Empty, null);
		}
		Cube cube = cubeObject.GetComponent<Cube>();
		this.AddCube(cube);
		return cube;
	}

	public List<Cube> GetCubeList()
	{
		// Returns the live list, not a copy.
		return this.cubeList;
	}

	public void AddCube(Cube cube)
	{
		if (!this.cubeList.Contains(cube))
		{
			this.cubeList.Add(cube);
			return;
		}
		Debug.Log("重复添加");
	}

	public void RemoveCube(Cube cube)
	{
		if (this.cubeList.Contains(cube))
		{
			this.cubeList.Remove(cube);
			return;
		}
		Debug.Log("删除失败");
	}

	public List<Cube> GetCubeInLevelList(int level)
	{
		List<Cube> list = new List<Cube>();
		for (int i = 0; i < this.cubeList.Count; i++)
		{
			// Inclusive: returns a new list of pieces with levelNum ≤ level.
			if (this.cubeList[i].levelNum <= level)
			{
				list.Add(this.cubeList[i]);
			}
		}
		return list;
	}

	public void CleanAllCube()
	{
		// Only empties the list; spawned objects are left as they are.
		this.cubeList.Clear();
	}

	private List<Cube> cubeList = new List<Cube>();
}
