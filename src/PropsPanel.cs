using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Props shop: one buy button per PropShopInfo row, paid in gold.
/// </summary>
public class PropsPanel : BasePanel {

	public Button[] buyBtns;
	public Text[] buyTexts;
	public Button closeBtn;
	// Use this for initialization
	void Start () {
			List<PropShopInfo> infoList = Singleton2<StaticData>.Instance.GetPropShopInfoList();
			for (int i = 0; i < buyBtns.Length; i++) {
				PropShopInfo info = infoList[i];
				buyTexts[i].text = info.Price;
				buyBtns[i].onClick.AddListener(()=>{Buy(info);});
			}
			closeBtn.onClick.AddListener(Close);
	}

	public void Buy(PropShopInfo info)
	{
		// With too little gold nothing is bought.
		if (Singleton2<GameData>.Instance.UseGold(int.Parse(info.Price)))
		{
			Singleton2<GameData>.Instance.AddSmokeBall(info.SmokeBallCount);
			Singleton2<GameData>.Instance.AddHeavyBall(info.HeavyBallCount);
		}
	}
}
