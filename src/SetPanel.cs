using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings, opened by GamePanel.OpenSet, which paused the game; closing resumes it.
/// </summary>
public class SetPanel : BasePanel {

	public Button shakeBtn;
	public Button closeBtn;
	public Text shakeText;
	// Use this for initialization
	void Start () {
			shakeBtn.onClick.AddListener(Shake);
			closeBtn.onClick.AddListener(CloseSet);
	}

	public override void Show()
	{
		base.Show();
		UpdateShake();
	}
	public void Shake()
	{
		Singleton2<GameData>.Instance.SetVibrate(!Singleton2<GameData>.Instance.PlayerInfo.IsShake);
		UpdateShake();
	}
	public void UpdateShake()
	{
		shakeText.text = Singleton2<GameData>.Instance.PlayerInfo.IsShake ? "On" : "Off";
	}
	public void CloseSet()
	{
		Close();
		MonoSingleton<BattleManager>.Instance.ContinueGame();
	}
}
