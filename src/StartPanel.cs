using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball mode's start overlay: the power-up buttons stay hidden until startBtn.
/// </summary>
public class StartPanel : BasePanel {

	public Button startBtn;
	// Use this for initialization
	void Start () {
			startBtn.onClick.AddListener(StartGame);
	}

	public override void Show()
	{
		base.Show();
		UIManager.Instance.GamePanel.PanelGame();
	}
	public void StartGame()
	{
		Close();
		UIManager.Instance.GamePanel.StartGame();
	}
}
