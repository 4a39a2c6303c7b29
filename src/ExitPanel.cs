/*
 * A quit-confirmation dialog: Open shows an interstitial ad, pauses the battle and shows the
 * panel; yes quits the app, no resumes and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPanel : BasePanel {

	public Button yes;
	public Button no;
	// Use this for initialization
	void Start () {
			yes.onClick.AddListener(Yes);
			no.onClick.AddListener(No);
	}

	public void Yes()
	{
		Application.Quit();
	}
	public void No()
	{
		MonoSingleton<BattleManager>.Instance.ContinueGame();
		Close();
	}
	public void Open()
	{
    ControlsBase<AdControl>.Instance.ShowIntAd("exit_game", null, null);
		MonoSingleton<BattleManager>.Instance.PauseGame();
		Show();
	}
}
