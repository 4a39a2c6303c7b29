/*
 * Runs the in-game HUD. UpdateUI reads the current mode's ModelInfo and the shared gold from
 * GameData, then redraws score, grade progress, prop counts and the mode-specific icons. Each prop
 * button spends one prop through GameData and tells BattleManager to CutBall; with none left it
 * offers a rewarded ad that grants one. The restart overlay ReopenPanel pauses the battle: Back
 * resumes the game, while confirm shows an interstitial and restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : BasePanel {

	public Button setBtn;
	public Button startAgainBtn;
	public Button leftProp;
	public Button rightProp;
	public Text score;
	public Text bestScore;
	public Image progressBar;
	public Text leftLevel;
	public Text rightLevel;
	public Text gold;
	public Button confirm;
	public Text leftPropText;
	public Text rightPropText;
	public Image leftPropAd;
	public Image rightPropAd;
  public Image ballLeftProp,ballRightProp, cubeLeftProp, cubeRightProp;
  public Transform ReopenPanel;
  public Button backBtn, propsBtn, homeBtn,shopBtn;
	// Use this for initialization
	public void Start () {
			setBtn.onClick.AddListener(OpenSet);
			startAgainBtn.onClick.AddListener(OpenReopenPanel);
			leftProp.onClick.AddListener(UseSmokeBall);
			rightProp.onClick.AddListener(UseHeavyBall);
			confirm.onClick.AddListener(Again);
      backBtn.onClick.AddListener(Back);
      propsBtn.onClick.AddListener(OpenPropsPanel);
      shopBtn.onClick.AddListener(OpenShopPanel);
      homeBtn.onClick.AddListener(BaceHome);
  }
  public void Back()
  {
    // Hides the restart overlay and resumes the game that OpenReopenPanel paused.
    ReopenPanel.gameObject.SetActive(false);
    MonoSingleton<BattleManager>.Instance.ContinueGame();
  }
  public override void Show()
  {
    base.Show();
    UpdateUI();
  }
  public void UpdateShopBtn()
  {
    if (MonoSingleton<BattleManager>.Instance.gameType != GameType.Ball) {
      shopBtn.gameObject.SetActive(false);
    }else {
      shopBtn.gameObject.SetActive(true);
    }
  }
  public void BaceHome()
  {
    MonoSingleton<BattleManager>.Instance.BaceHome();
  }
	public void OpenSet()
	{
		UIManager.Instance.SetPanel.Show();
		MonoSingleton<BattleManager>.Instance.PauseGame();
	}
  public void OpenReopenPanel()
	{
    ReopenPanel.gameObject.SetActive(true);
    MonoSingleton<BattleManager>.Instance.PauseGame();
	}

  /// <summary>
  /// StartGame shows the two prop buttons and the shop, and PanelGame hides them.
  /// </summary>
  public void StartGame()
  {
    leftProp.gameObject.SetActive(true);
    rightProp.gameObject.SetActive(true);
    shopBtn.gameObject.SetActive(true);
  }
  public void PanelGame()
  {
    leftProp.gameObject.SetActive(false);
    rightProp.gameObject.SetActive(false);
    shopBtn.gameObject.SetActive(false);
  }
  public void OpenPropsPanel()
  {
    UIManager.Instance.propsPanel.Show();
  }
  public void OpenShopPanel()
  {
    UIManager.Instance.ShopPanel.Show();
  }
	public void Again()
	{
    // The interstitial is requested without callbacks, so the restart goes ahead at once rather
    // than after the ad.
    ControlsBase<AdControl>.Instance.ShowIntAd("restart_game", null, null);
    ReopenPanel.gameObject.SetActive(false);
		MonoSingleton<BattleManager>.Instance.Again();
	}
	public void UpdateUI()
	{
		ModelInfo info = Singleton2<GameData>.Instance.ModelInfo;
		score.text = info.Score.ToString();
		bestScore.text = info.BestScore.ToString();
		leftLevel.text = info.Grade.ToString();
		// The right label previews the next grade, so it is always one above the left.
		rightLevel.text = (info.Grade+1).ToString();
		int NeedExp = Singleton2<StaticData>.Instance.GetScore(info.Grade);
		// Progress toward the next grade is Exp divided by the needed Exp, taken as a float so the
		// division does not truncate to zero. For example, Exp 2 of 5 fills 0.4.
		progressBar.fillAmount = info.Exp*1.0f/NeedExp;
		gold.text = Singleton2<GameData>.Instance.PlayerInfo.Gold.ToString();
		leftPropText.text = "X"+info.SmokeBallCount.ToString();
		rightPropText.text = "X"+info.HeavyBallCount.ToString();
    // Gold and the ball prop icons appear only in Ball mode; both cube modes show the cube icons
    // and hide the gold group.
    if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Ball) {
      cubeLeftProp.gameObject.SetActive(false);
      cubeRightProp.gameObject.SetActive(false);
      ballLeftProp.gameObject.SetActive(true);
      ballRightProp.gameObject.SetActive(true);
      gold.transform.parent.gameObject.SetActive(true);
    }else   {
      cubeLeftProp.gameObject.SetActive(true);
      cubeRightProp.gameObject.SetActive(true);
      ballLeftProp.gameObject.SetActive(false);
      ballRightProp.gameObject.SetActive(false);
      gold.transform.parent.gameObject.SetActive(false);
    }
    // The shop button is visible only in Ball mode.
    UpdateShopBtn();
		// With zero or fewer props, the ad icon replaces the count, showing that a press will play
		// an ad instead.
		if (info.SmokeBallCount <= 0)
		{
			leftPropText.gameObject.SetActive(false);
			leftPropAd.gameObject.SetActive(true);
		}else
		{
			leftPropText.gameObject.SetActive(true);
			leftPropAd.gameObject.SetActive(false);
		}
		if (info.HeavyBallCount <= 0)
		{
			rightPropText.gameObject.SetActive(false);
			rightPropAd.gameObject.SetActive(true);
		}else
		{
			rightPropText.gameObject.SetActive(true);
			rightPropAd.gameObject.SetActive(false);
		}

	}
	public void UseSmokeBall()
	{
    // Presses are ignored while the battle is paused.
    if (!MonoSingleton<BattleManager>.Instance.isPause) {
      if (Singleton2<GameData>.Instance.UseSmokeBall()==false) {
        //广告获得
        ControlsBase<AdControl>.Instance.ShowRwAd("dj_video",()=>{
          // The ad reward only adds a prop, and AddSmokeBall redraws the HUD; the player must
          // press again to use it.
          Singleton2<GameData>.Instance.AddSmokeBall(1);
        },()=>{
          Debug.Log("广告关闭");
        },()=>{
          Debug.Log("广告播放成功回调");
        });
      }else{
        // true selects the smoke-ball effect, and the heavy-ball button passes false.
        MonoSingleton<BattleManager>.Instance.CutBall(true);
      }
    }
	}
	public void UseHeavyBall()
	{
    if (!MonoSingleton<BattleManager>.Instance.isPause) {

    if (Singleton2<GameData>.Instance.UseHeavyBall() == false) {
      //广告获得
      ControlsBase<AdControl>.Instance.ShowRwAd("dj_video",()=>{
        Singleton2<GameData>.Instance.AddHeavyBall(1);
      },()=>{
      },()=>{
      });

    }else{
      MonoSingleton<BattleManager>.Instance.CutBall(false);
    }
  }
	}
}
