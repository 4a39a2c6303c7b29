/*
 * A mode-select screen: each button stores its GameType on BattleManager, then StartGame opens the
 * HUD, starts the battle and closes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomePanel : BasePanel {
  public Button qiuBtn;
  public Button cubeBtn;
  public Button cubeSZBtn;
  // Use this for initialization
  public void Start () {
			qiuBtn.onClick.AddListener(()=>{SetMode(GameType.Ball);});
			cubeBtn.onClick.AddListener(()=>{SetMode(GameType.Cube);});
      cubeSZBtn.onClick.AddListener(()=>{SetMode(GameType.CubeSZ);});
	}
  public void SetMode(GameType type)
  {
	   // Must be set before StartGame, because the HUD's UpdateUI and the Ball-only StartPanel
	   // check read gameType.
	   MonoSingleton<BattleManager>.Instance.gameType = type;
     StartGame();
  }
  public void StartGame()
	{
    if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Ball) {
      UIManager.Instance.StartPanel.Show();
    }
		UIManager.Instance.GamePanel.Show();
		MonoSingleton<BattleManager>.Instance.StartGame();
    Close();
	}
}
