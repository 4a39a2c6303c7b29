/*
 * Runs the drop-and-stack loop. A piece spawns at the current scene's origin, the player drags it
 * sideways, and releasing it hands it to physics. After a 0.4 s delay the next piece appears, and
 * the game ends when no gap is wide enough for it. The layout is saved after each drop and
 * restored on start. When a piece reaches the gate level (Level + 7), the gate unlocks, a new
 * segment is spawned 12.8 units lower, the camera tweens down, and play resumes there. isPause
 * blocks input, returning home and unlocking; NextLevel sets it and StartLevel or ContinueGame
 * clears it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using UnityEngine.EventSystems;

public class BattleManager : MonoSingleton<BattleManager>
{
	public void StartGame()
	{
		// Layer name used by both raycasts: "Ball" in ball mode, "Cube" otherwise.
		if (gameType == GameType.BallSZ)
		{
			this.ballLayer = "Ball";
		}
		else
		{
			this.ballLayer = "Cube";
		}

		this.cube = null;
		this.isPause = false;
		this.sceneCount = 0;
		// NextScene increments sceneCount, so resetting it to 0 first makes this the first scene,
		// placed at y = 0 with its top aisle left closed.
		this.NextScene(Singleton2<GameData>.Instance.ModelInfo.Level);
		this.MoveCamera(new Vector3(0f, 3f, Camera.main.transform.position.z), true);
		// Saved pieces are restored before the controllable piece is created, so the room check in
		// CreateBall sees them.
		this.ReadCubeInfo();
		this.CreateBall();
	}

	public void ReadCubeInfo()
	{
		List<CubeInfo> cubeDataList = Singleton2<GameData>.Instance.ModelInfo.CubeDataList;
		if (cubeDataList != null)
		{
			for (int i = 0; i < cubeDataList.Count; i++)
			{
				CubeInfo cubeInfo = cubeDataList[i];
				// CreateCube sets this.cube and places it at the origin; the saved transform then
				// overrides that, and the rigidbody is opened so it rests as a dropped piece.
				this.CreateCube(cubeInfo.level, false);
				this.cube.transform.position = new Vector3(cubeInfo.x, cubeInfo.y, cubeInfo.z);
				this.cube.transform.rotation = Quaternion.Euler(cubeInfo.rotationX, cubeInfo.rotationY, cubeInfo.rotationZ);
				this.cube.OpenRigidbody();
			}
		}
		// With no piece referenced, InputUpdate ignores input until CreateBall spawns one.
		this.cube = null;
	}

	public void SaveCubeInfo()
	{
		List<CubeInfo> list = new List<CubeInfo>();
		List<Cube> cubeList = Singleton2<CubeManager>.Instance.GetCubeList();
		for (int i = 0; i < cubeList.Count; i++)
		{
			Cube cube = cubeList[i];
			// Only dropped pieces are saved; the piece still being aimed is skipped.
			if (cube.isOpenRigidbody)
			{
				CubeInfo cubeInfo = new CubeInfo();
				cubeInfo.x = cube.transform.position.x;
				// Scene n sits at y = −(n − 1) × 12.8, so adding that back stores heights relative
				// to the current scene. For example, in scene 2 a piece at −12.0 is saved as 0.8
				// and reloads at 0.8, because StartGame rebuilds one scene at y = 0.
				cubeInfo.y = cube.transform.position.y + (this.sceneCount - 1) * 12.8f;
				cubeInfo.z = cube.transform.position.z;
				cubeInfo.rotationX = cube.transform.eulerAngles.x;
				cubeInfo.rotationY = cube.transform.eulerAngles.y;
				cubeInfo.rotationZ = cube.transform.eulerAngles.z;
				cubeInfo.level = cube.levelNum;
				list.Add(cubeInfo);
			}
		}
		Singleton2<GameData>.Instance.SaveCubeInfo(list);
	}

	public void BaceHome()
	{
		// Ignored while paused, for example during an unlock or a scene transition.
		if (this.isPause)
		{
			return;
		}
		// Cancels a pending spawn so no piece appears after the map is cleared.
		if (this.coroutine != null)
		{
			StopCoroutine(this.coroutine);
		}
		this.sceneCount = 0;
		this.CleanAllBall();
		this.ClearMap();
		UIManager.Instance.HomePanel.Show();
		UIManager.Instance.GamePanel.Close();
		this.MoveCamera(new Vector3(0f, 3f, Camera.main.transform.position.z), true);
	}

	public void IsMaxLevel(int level)
	{
		if (level > Singleton2<GameData>.Instance.ModelInfo.BestLevel)
		{
			Singleton2<GameData>.Instance.ModelInfo.BestLevel = level;
		}
	}

	public void LoadSoundEffect()
	{
		this.clip = new AudioClip[2];
		// The clip order must match SoundType, since PlaySoundEffect indexes by the cast enum;
		// only values 0 and 1 have a clip.
		this.clip[0] = Resources.Load<AudioClip>("Music/ball_spring");
		this.clip[1] = Resources.Load<AudioClip>("Music/ball_boom");
	}

	public void PlaySoundEffect(SoundType type)
	{
		if (this.clip == null || this.clip.Length == 0)
		{
			this.LoadSoundEffect();
		}
		this.audio.PlayOneShot(this.clip[(int)type]);
	}

	private void Update()
	{
		if (this.isControl)
		{
			this.InputUpdate();
		}
		// Counts down so that Vibrate fires at most once per 0.5 s.
		if (this.vibrateTime > 0f)
		{
			this.vibrateTime -= Time.deltaTime;
		}
	}

	public void InputUpdate()
	{
		if (this.cube == null)
		{
			return;
		}
		if (this.isPause)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// A touch over UI sets isClickUI and is ignored. While the flag is set, the next frame
			// whose touch 0 is off the UI and in its Ended phase clears the flag and is ignored
			// too.
			if (Input.touchCount > 0)
			{
				int fingerId = Input.GetTouch(0).fingerId;
				if (EventSystem.current.IsPointerOverGameObject(fingerId))
				{
					this.isClickUI = true;
					return;
				}
				if (this.isClickUI && Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					this.isClickUI = false;
					return;
				}
			}
		}
		else if (EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}
		// Mouse-button calls drive the aiming; the press records the start x and shows the drop
		// indicator.
		if (Input.GetMouseButtonDown(0))
		{
			this.oldMousePosX = Input.mousePosition.x;
			this.indicate.gameObject.SetActive(true);
			return;
		}
		if (Input.GetMouseButton(0))
		{
			// Motion is pixel delta × deltaTime × speed. A 100-pixel move in a 0.02 s frame with
			// speed 0.5 shifts the piece 1 unit; x is then clamped to [−2, 2], the 4-unit width
			// FailureDetection scans.
			float deltaX = Input.mousePosition.x - this.oldMousePosX;
			Vector3 position = this.cube.transform.position;
			position.x += deltaX * Time.deltaTime * this.speed;
			float maxX = 2f;
			if (position.x > maxX)
			{
				position.x = maxX;
			}
			else if (position.x < -maxX)
			{
				position.x = -maxX;
			}
			this.cube.transform.position = position;
			this.oldMousePosX = Input.mousePosition.x;
			this.indicate.transform.position = new Vector3(position.x, this.indicate.transform.position.y, this.indicate.transform.position.z);
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			// While the piece reports isTrigger, the release is ignored and the piece stays under
			// control.
			if (this.cube.isTrigger)
			{
				return;
			}
			// The stored coroutine lets BaceHome, CutBall and Unlock cancel the pending spawn.
			this.cube.OpenRigidbody();
			this.isControl = false;
			this.coroutine = StartCoroutine(this.CreateBall(0.4f));
			this.indicate.gameObject.SetActive(false);
			this.indicate.transform.position = new Vector3(0f, this.indicate.transform.position.y, this.indicate.transform.position.z);
			this.cube = null;
		}
	}

	public IEnumerator CreateBall(float time)
	{
		// Saving before the wait puts the just-released piece into the snapshot near where it was
		// let go.
		this.SaveCubeInfo();
		yield return new WaitForSeconds(0.4f);
		this.CreateBall();
	}

	public void CreateBall()
	{
		// nextLevel must be chosen first, because FailureDetection sizes its window with
		// GetSize(nextLevel).
		this.nextLevel = this.GetLevel();
		this.FailureDetection();
		this.CreateCube(this.nextLevel, true);
		// Repeats the detection once the new piece exists and ends the game when no gap fits.
		this.TestFailure();
	}

	public void DrawFieldOfView()
	{
		// Casts up to 10 units along the piece's local down axis on the piece layer; end falls
		// back to one unit below the piece when nothing is hit.
		Vector3 vector = -this.cube.transform.up;
		Ray ray = new Ray(this.cube.transform.position, vector);
		RaycastHit raycastHit = default(RaycastHit);
		int mask = LayerMask.GetMask(new string[]{
			this.ballLayer
		});
		Physics.Raycast(ray, out raycastHit, 10f, mask);
		Vector3 end = this.cube.transform.position + vector;
		if (raycastHit.transform != null)
		{
			end = raycastHit.point;
		}
	}

	public float GetSize(int levelNum)
	{
		// Once BestLevel passes 11, pieces shrink by 0.1 per extra level, eased by one step above
		// Level 9 and two above 15. BestLevel 14 on Level 12 gives shift 3 − 1 = 2, so a level-5
		// piece measures 0.4 + 0.5 − 0.2 = 0.7. With BestLevel ≤ 11, level 1 measures 0.5.
		int shift = 0;
		if (Singleton2<GameData>.Instance.ModelInfo.BestLevel > 11)
		{
			shift = Singleton2<GameData>.Instance.ModelInfo.BestLevel - 11;
			if (Singleton2<GameData>.Instance.ModelInfo.Level > 15)
			{
				shift -= 2;
			}
			else if (Singleton2<GameData>.Instance.ModelInfo.Level > 9)
			{
				shift--;
			}
		}
		return 0.4f + levelNum * 0.1f - shift * 0.1f;
	}

	public void FailureDetection()
	{
		// Without a scene, isLayDown keeps its previous value.
		if (this.map1 == null)
		{
			return;
		}
		// Casts 4 / 0.05 = 80 rays across the playfield, from origin.x − 1.95 to origin.x + 2.0
		// because start is stepped before each ray. Each ray starts half a piece above the origin
		// and reaches 10 + size down.
		float step = 0.05f;
		float rayCount = 4f / step;
		float size = this.GetSize(this.nextLevel);
		Vector3 start = new Vector3(this.map1.origin.position.x - 2f, this.map1.origin.position.y + size / 2f, this.map1.origin.position.z);
		List<bool> freeColumns = new List<bool>();
		for (int i = 0; i < rayCount; i++)
		{
			Vector3 direction = Vector3.down * 10f;
			Ray ray = new Ray(start += new Vector3(step, 0f, 0f), direction);
			RaycastHit raycastHit = default(RaycastHit);
			int mask = LayerMask.GetMask(new string[]{
				this.ballLayer
			});
			Physics.Raycast(ray, out raycastHit, 10f + size, mask);
			Vector3 end = start + direction;
			bool isSameLevel = false;
			if (raycastHit.transform != null)
			{
				end = raycastHit.point;
				Cube hitCube = raycastHit.transform.gameObject.GetComponent<Cube>();
				if (hitCube != null && hitCube.levelNum == this.nextLevel)
				{
					isSameLevel = true;
				}
			}
			// A column is free when the first piece below is at least one size away, when nothing
			// is hit (distance 10), or when the hit piece has the next piece's level.
			if (Vector3.Distance(start, end) >= size || isSameLevel)
			{
				freeColumns.Add(true);
			}
			else
			{
				freeColumns.Add(false);
			}
			Debug.DrawLine(start, end, Color.red);
		}
		// The next piece needs size / step consecutive free columns. For size 0.7 that is 14, so
		// for column j the indexes j − 7 to j + 6 must be free, with indexes past either edge
		// skipped.
		rayCount = size / step;
		bool hasRoom = false;
		for (int j = 0; j < freeColumns.Count; j++)
		{
			if (freeColumns[j])
			{
				bool isWindowFree = true;
				for (int k = j - (int)(rayCount / 2f); k < j + (int)(rayCount / 2f); k++)
				{
					if (k >= 0 && k < freeColumns.Count && !freeColumns[k])
					{
						isWindowFree = false;
						break;
					}
				}
				if (isWindowFree)
				{
					hasRoom = true;
					break;
				}
			}
		}
		if (!hasRoom)
		{
			this.isLayDown = false;
			return;
		}
		this.isLayDown = true;
	}

	public void ContinueGame()
	{
		// Unpausing first lets TestPass start an unlock, since Unlock returns while paused.
		this.isPause = false;
		this.TestPass();
	}

	public void TestFailure()
	{
		this.FailureDetection();
		if (!this.isLayDown)
		{
			// Shows the over panel in its failure form (false) and clears the score; PassBarrier
			// passes true.
			UIManager.Instance.OverPanel.Show(false);
			Singleton2<GameData>.Instance.CleanScore();
		}
	}

	public void PauseGame()
	{
		this.isPause = true;
	}

	public void PassBarrier()
	{
		this.PauseGame();
		UIManager.Instance.OverPanel.Show(true);
	}

	public void Vibrate()
	{
		// Requires the player's IsShake setting and at least 0.5 s since the last vibration.
		if (this.vibrateTime <= 0f && Singleton2<GameData>.Instance.PlayerInfo.IsShake)
		{
			this.vibrateTime = 0.5f;
			Handheld.Vibrate();
		}
	}

	public void CleanAllBall()
	{
		// Unspawns pooled objects and empties the CubeManager list, since CleanAllCube alone only
		// clears the list.
		MonoSingleton<ObjectPool>.Instance.UnspawnAll();
		Singleton2<CubeManager>.Instance.CleanAllCube();
	}

	public void Again()
	{
		// Resets score and best level, rebuilds one scene, and saves the now empty piece list, so
		// a later StartGame restores nothing.
		Singleton2<GameData>.Instance.CleanScore();
		Singleton2<GameData>.Instance.CleanBestLevel();
		this.sceneCount = 0;
		this.CleanAllBall();
		this.ClearMap();
		this.NextScene(Singleton2<GameData>.Instance.ModelInfo.Level);
		this.MoveCamera(new Vector3(0f, 3f, Camera.main.transform.position.z), true);
		this.SaveCubeInfo();
		this.ContinueGame();
		this.CreateBall();
	}

	public void CleanGlobule()
	{
		// Removes every piece at or below numMax + Level − 1; numMax 3 on Level 5 removes levels 1
		// to 7. The aimed piece is recycled too, so this.cube must be set.
		int stageOffset = Singleton2<GameData>.Instance.ModelInfo.Level - 1;
		List<Cube> cubeInLevelList = Singleton2<CubeManager>.Instance.GetCubeInLevelList(this.numMax + stageOffset);
		if (cubeInLevelList.Count > 0)
		{
			for (int i = 0; i < cubeInLevelList.Count; i++)
			{
				cubeInLevelList[i].Recycle();
			}
		}
		this.cube.Recycle();
		this.SaveCubeInfo();
		this.ContinueGame();
		// The new level is drawn here without running FailureDetection.
		this.CreateCube(this.nextLevel = this.GetLevel(), true);
	}

	public void CreateCube(int level, bool isAnim = true)
	{
		// Create registers the piece with CubeManager; map1 must exist for the spawn height.
		Cube cube = Singleton2<CubeManager>.Instance.Create();
		this.cube = cube;
		string prefabName = Singleton2<StaticData>.Instance.GetBallInfo(Singleton2<GameData>.Instance.PlayerInfo.SelectBallID).PrefabName;
		// Ball mode uses the selected ball's prefab name; other modes pass an empty name.
		if (gameType == GameType.BallSZ)
		{
			cube.Init(level, prefabName, isAnim);
		}
		else
		{
			cube.Init(level, string.Empty, isAnim);
		}
		cube.transform.position = new Vector3(0f, this.map1.origin.transform.position.y, 0f);
		this.isControl = true;
	}

	public int GetLevel()
	{
		// Random.Range with ints excludes its upper bound. Up to Level 4 the result runs from
		// numMin to numMax − 1 (1 or 2 with the defaults). Level 7 gives Range(3, 6), that is 3–5;
		// Level 12 gives Range(7, 11), 7–10; Level 20 gives Range(14, 19), 14–18.
		int min = 0;
		int max = 0;
		if (Singleton2<GameData>.Instance.ModelInfo.Level > 4)
		{
			min = Singleton2<GameData>.Instance.ModelInfo.Level - 4;
			max = Singleton2<GameData>.Instance.ModelInfo.Level - 4;
			if (Singleton2<GameData>.Instance.ModelInfo.Level > 15)
			{
				max -= 3;
			}
			else if (Singleton2<GameData>.Instance.ModelInfo.Level > 9)
			{
				max -= 2;
			}
			else
			if (Singleton2<GameData>.Instance.ModelInfo.Level > 4)
			{
				max--;
			}
		}
		return Random.Range(numMin + max, numMax + min);
	}

	public Texture GetTexture(int level)
	{
		if (this.gameType == GameType.BallSZ || this.gameType == GameType.CubeSZ)
		{
			// Built once with 32 textures: 12 doubling from 2 to 4096, then 10 from 8K to 4096K
			// and 10 from 8M to 4096M. Level 1 maps to index 0.
			if (this.textureList == null)
			{
				this.textureList = new List<Texture>();
				int value = 2;
				for (int i = 0; i <= 11; i++)
				{
					this.textureList.Add(Resources.Load<Texture>("Textures/ballNum/ball_" + value.ToString() + "_color"));
					value *= 2;
				}
				value = 8;
				for (int j = 0; j <= 9; j++)
				{
					this.textureList.Add(Resources.Load<Texture>("Textures/ballNum/ball_" + value.ToString() + "K_color"));
					value *= 2;
				}
				value = 8;
				for (int k = 0; k <= 9; k++)
				{
					this.textureList.Add(Resources.Load<Texture>("Textures/ballNum/ball_" + value.ToString() + "M_color"));
					value *= 2;
				}
			}
			if (level > this.textureList.Count)
			{
				return null;
			}
			return this.textureList[level - 1];
		}
		else
		{
			// Other modes share one texture for every level.
			if (this.cubeTexture == null)
			{
				this.cubeTexture = Resources.Load<Texture>("Textures/Eff/jianshe/1_00000");
			}
			return this.cubeTexture;
		}
	}

	public Color GetColor(int level)
	{
		if (this.colorList == null)
		{
			string[] colorCodes = new string[]
			{
				"#f95d5d",
				"#ffaa00",
				"#82d318",
				"#00e1ff",
				"#5e8bfc",
				"#b96dfc",
				"#ff4da2",
				"#00ff97",
				"#ffe600",
				"#ff6700",
				"#ffffff"
			};
			this.colorList = new Color[colorCodes.Length];
			for (int i = 0; i < colorCodes.Length; i++)
			{
				Color color;
				ColorUtility.TryParseHtmlString(colorCodes[i], out color);
				this.colorList[i] = color;
			}
		}
		// The last colour is rewritten on each call, "#3F3F3F" in Cube mode and "#ffffff"
		// otherwise, so a mode change applies without rebuilding the cache.
		if (gameType == GameType.Cube)
		{
			ColorUtility.TryParseHtmlString("#3F3F3F", out colorList[colorList.Length - 1]);
        }
		else
        {
			ColorUtility.TryParseHtmlString("#ffffff", out colorList[colorList.Length - 1]);
		}
		// Levels cycle through the eleven colours: level 1 → index 0, level 11 → index 10, level
		// 12 → index 0.
		level--;
		level %= 11;
		if (level <= this.colorList.Length)
		{
			return this.colorList[level];
		}
		return Color.white;
	}

	public void CutBg(string name)
	{
		if (this.map1 != null)
		{
			this.map1.CutBg(name);
		}
	}

	public void CutAllMesh(string name)
	{
		List<Cube> cubeList = Singleton2<CubeManager>.Instance.GetCubeList();
		for (int i = 0; i < cubeList.Count; i++)
		{
			cubeList[i].SetMest(name);
		}
	}

	public void CutBall(bool isSmokeBall)
	{
		if (cube != null)
		{
			this.cube.Recycle();
		}
		// Cancels a pending spawn and restores control so the special piece can be aimed.
		if (this.coroutine != null)
		{
			StopCoroutine(this.coroutine);
			this.isControl = true;
		}
		if (isSmokeBall)
		{
			// Special pieces come straight from the pool, not through CubeManager.Create, and
			// spawn at the normal height.
			GameObject smokeBall;
			if (gameType == GameType.BallSZ)
			{
				smokeBall = MonoSingleton<ObjectPool>.Instance.Spawn("Ball_Joker", string.Empty, null);
			}
			else
			{
				smokeBall = MonoSingleton<ObjectPool>.Instance.Spawn("Cube_Joker", string.Empty, null);
			}
			this.cube = smokeBall.GetComponent<Cube>();
			this.cube.SetSmokeBall();
			smokeBall.transform.position = new Vector3(0f, this.map1.origin.transform.position.y, 0f);
			return;
		}
		GameObject shuffleBall;
		if (gameType == GameType.BallSZ)
		{
			shuffleBall = MonoSingleton<ObjectPool>.Instance.Spawn("Ball_Shuffle", string.Empty, null);
		}
		else
		{
			shuffleBall = MonoSingleton<ObjectPool>.Instance.Spawn("Cube_Shuffle", string.Empty, null);
		}
		this.cube = shuffleBall.GetComponent<Cube>();
		this.cube.SetShuffleBall();
		shuffleBall.transform.position = new Vector3(0f, this.map1.origin.transform.position.y, 0f);
	}

	public void ClearMap()
	{
		if (this.map1 != null)
		{
			MonoSingleton<ObjectPool>.Instance.Unspawn(this.map1.gameObject);
			this.map1 = null;
		}
		if (this.map2 != null)
		{
			MonoSingleton<ObjectPool>.Instance.Unspawn(this.map2.gameObject);
			this.map2 = null;
		}
	}

	public void NextLevel()
	{
		if (this.cube != null)
		{
			this.cube.Recycle();
		}
		this.PauseGame();
		// Level advances before NextScene, so the new gate uses the new Level + 7. MoveScene runs
		// after 1.5 s, and StartLevel 2 s after that.
		Singleton2<GameData>.Instance.AddLevel();
		this.NextScene(Singleton2<GameData>.Instance.ModelInfo.Level);
		base.Invoke("MoveScene", 1.5f);
		// Uses the same shift as GetSize with the new Level. Pieces at or below shift are removed
		// and the rest re-apply their level; BestLevel 15 on Level 10 gives shift 4 − 1 = 3.
		int shift = 0;
		if (Singleton2<GameData>.Instance.ModelInfo.BestLevel > 11)
		{
			shift = Singleton2<GameData>.Instance.ModelInfo.BestLevel - 11;
			if (Singleton2<GameData>.Instance.ModelInfo.Level > 15)
			{
				shift -= 2;
			}
			else if (Singleton2<GameData>.Instance.ModelInfo.Level > 9)
			{
				shift--;
			}
			List<Cube> cubeInLevelList = Singleton2<CubeManager>.Instance.GetCubeInLevelList(shift);
			if (cubeInLevelList.Count > 0)
			{
				for (int i = 0; i < cubeInLevelList.Count; i++)
				{
					cubeInLevelList[i].Recycle();
				}
			}
			cubeInLevelList = Singleton2<CubeManager>.Instance.GetCubeList();
			if (cubeInLevelList.Count > 0)
			{
				for (int j = 0; j < cubeInLevelList.Count; j++)
				{
					cubeInLevelList[j].SetLevel(cubeInLevelList[j].levelNum, true);
				}
			}
		}
	}

	public void NextScene(int level)
	{
		this.sceneCount++;
		// The previous segment moves to map2 until StartLevel unspawns it; scene 2 sits at y =
		// −12.8.
		this.map2 = this.map1;
		this.map1 = this.CreationScene().GetComponent<SceneObjItem>();
		this.map1.transform.position = new Vector3(0f, (this.sceneCount - 1) * -12.8f, 0f);
		// Every segment after the first opens its top aisle and hides its top wall; StartLevel
		// closes it again.
		if (this.sceneCount != 1)
		{
			this.map1.OpenUpAisle();
		}
		this.indicate = this.map1.indicate;
		this.UpdateMap();
	}

	public void MoveScene()
	{
		// The 2 s tween covers the 12.8 spacing, and StartLevel is timed to run when it ends.
		this.MoveCamera(Camera.main.transform.position + new Vector3(0f, -12.8f, 0f), false);
		base.Invoke("StartLevel", 2f);
	}

	public void StartLevel()
	{
		// Pieces left above the new origin are removed, the top is closed, the old segment is
		// unspawned, and a fresh piece spawns.
		this.CleanLeakBall();
		this.map1.CloseUpAisle();
		if (this.map2 != null)
		{
			MonoSingleton<ObjectPool>.Instance.Unspawn(this.map2.gameObject);
		}
		this.map2 = null;
		this.isPause = false;
		this.SaveCubeInfo();
		this.CreateCube(this.nextLevel = this.GetLevel(), true);
	}

	public void CleanLeakBall()
	{
		// Iterates a copy so that changes to CubeManager's list during Recycle cannot skip
		// entries.
		List<Cube> list = new List<Cube>(Singleton2<CubeManager>.Instance.GetCubeList());
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].transform.position.y > this.map1.origin.transform.position.y)
			{
				list[i].Recycle();
			}
		}
	}

	public void UpdateMap()
	{
		string texturesName = Singleton2<StaticData>.Instance.GetSkinInfo(Singleton2<GameData>.Instance.PlayerInfo.SelectSkinID).TexturesName;
		// The gate level is Level + 7, the threshold TestPass checks; Level 1 needs a level-8
		// piece.
		this.map1.Init(Singleton2<GameData>.Instance.ModelInfo.Level + 7, texturesName); 
	}

	public GameObject CreationScene()
	{
		return MonoSingleton<ObjectPool>.Instance.Spawn("Changjing", string.Empty, null);
	}

	public void MoveCamera(Vector3 vector, bool isImmediately = false)
	{
		if (!isImmediately)
		{
			Camera.main.transform.DOMove(vector, 2f, false);
			return;
		}
		Camera.main.transform.position = vector;
	}

	public void ShakeUp()
	{
		List<Cube> cubeList = Singleton2<CubeManager>.Instance.GetCubeList();
		for (int i = 0; i < cubeList.Count; i++)
		{
			if (gameType == GameType.BallSZ)
			{
				cubeList[i].rbody.AddForce(Vector3.up * 100f);
			}
			else
			{
				cubeList[i].rbody.AddForce(Vector3.up * 500f);
			}
		}
	}

	public void TestPass()
	{
		List<Cube> cubeList = Singleton2<CubeManager>.Instance.GetCubeList();
		if (cubeList.Count != 0)
		{
			// The first piece at or above Level + 7 starts the unlock and ends the scan.
			for (int i = 0; i < cubeList.Count; i++)
			{
				if (cubeList[i].levelNum >= Singleton2<GameData>.Instance.ModelInfo.Level + 7)
				{
					this.Unlock(cubeList[i]);
					return;
				}
			}
		}
	}

	public void Unlock(Cube cube)
	{
		// Returning while paused makes the unlock start once per gate.
		if (this.isPause)
		{
			return;
		}
		this.map1.plank.Next();
		this.PauseGame();
		if (this.coroutine != null)
		{
			StopCoroutine(this.coroutine);
		}
		// After 1.5 s the gate's Unlock moves the piece and calls NextLevel.
		TimerSystem.Instance.AddTimeTask(delegate
		{
			this.map1.plank.Unlock(cube);
		}, 1.5f, 1, false, PETimeUnity.Second);
	}

	private string ballLayer = "Ball";
	/// <summary>
	/// Base range for GetLevel, where numMax is exclusive; CleanGlobule also uses numMax.
	/// </summary>
	public int numMin = 1;
	public int numMax = 3;
	public float speed = 0.5f;
	public Transform indicate;
	private Texture cubeTexture;
	private Color[] colorList;
	private List<Texture> textureList;
	private float oldMousePosX;
	private bool isControl;
	/// <summary>
	/// Piece being aimed; null between a drop and the next spawn.
	/// </summary>
	private Cube cube;
	/// <summary>
	/// Result of the last FailureDetection; false means no gap fits the next piece.
	/// </summary>
	private bool isLayDown = true;
	private float vibrateTime;
	public bool isPause;
	private bool isClickUI;
	private bool isUse;
	private int nextLevel;
	/// <summary>
	/// Segments created since the last reset; sets the next segment's height and the save offset.
	/// </summary>
	private int sceneCount;
	private Coroutine coroutine;
	public AudioSource audio;
	public AudioClip[] clip;
	public SceneObjItem map1;
	public SceneObjItem map2;
	public GameType gameType;
}
