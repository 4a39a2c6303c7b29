using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A grade up (win) offers next; a failure offers revive, with its cooldown, and again.
/// </summary>
public class OverPanel : BasePanel {

	public Button nextBtn;
	public Button reviveBtn;
	public Button againBtn;
	public Text cdText;
	// Use this for initialization
	void Start () {
			nextBtn.onClick.AddListener(Next);
			reviveBtn.onClick.AddListener(Revive);
			againBtn.onClick.AddListener(Again);
	}

	public void Show(bool isWin)
	{
		Show();
		nextBtn.gameObject.SetActive(isWin);
		reviveBtn.gameObject.SetActive(!isWin);
		againBtn.gameObject.SetActive(!isWin);
		cdText.gameObject.SetActive(!isWin);
		cdText.text = "";
	}
	public void Next()
	{
		MonoSingleton<BattleManager>.Instance.ContinueGame();
		Close();
	}
	public void Again()
	{
		MonoSingleton<BattleManager>.Instance.Again();
		Close();
	}
	public void Revive()
	{
		// Within the cooldown only the time left is shown.
		if (!Singleton2<GameData>.Instance.IsResurgenceCD)
		{
			cdText.text = Singleton2<GameData>.Instance.GetResurgenceCD();
			return;
		}
		Singleton2<GameData>.Instance.WriteNowTime();
		Close();
		MonoSingleton<BattleManager>.Instance.CleanGlobule();
	}
}
