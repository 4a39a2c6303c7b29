/*
 * Wires button i of ballBtns and skinBtns to entry i of StaticData's ball and skin lists. A click
 * records that ID in GameData, then has BattleManager swap every mesh to the entry's prefab or the
 * background to its texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball and skin shop: choosing one owns and selects it, and shows it at once.
/// </summary>
public class ShopPanel : BasePanel {

	public Button[] ballBtns;
	public Button[] skinBtns;
	public Button closeBtn;
	// Use this for initialization
	void Start () {
			List<BallInfo> ballList = Singleton2<StaticData>.Instance.GetBallInfoList();
			// Each list needs at least as many entries as there are buttons, or indexing throws in
			// Start.
			for (int i = 0; i < ballBtns.Length; i++) {
				BallInfo info = ballList[i];
				ballBtns[i].onClick.AddListener(()=>{SelectBall(info);});
			}
			List<SkinInfo> skinList = Singleton2<StaticData>.Instance.GetSkinInfoList();
			for (int i = 0; i < skinBtns.Length; i++) {
				SkinInfo info = skinList[i];
				skinBtns[i].onClick.AddListener(()=>{SelectSkin(info);});
			}
			closeBtn.onClick.AddListener(Close);
	}

	public void SelectBall(BallInfo info)
	{
		Singleton2<GameData>.Instance.AddBall(info.ID);
		Singleton2<GameData>.Instance.SelectBall(info.ID);
		MonoSingleton<BattleManager>.Instance.CutAllMesh(info.PrefabName);
	}
	public void SelectSkin(SkinInfo info)
	{
		Singleton2<GameData>.Instance.AddSkin(info.ID);
		Singleton2<GameData>.Instance.SelectSkin(info.ID);
		MonoSingleton<BattleManager>.Instance.CutBg(info.TexturesName);
	}
}
