/*
 * Runs the lucky-wheel panel. Pressing turn plays a rewarded ad, and only its success callback
 * picks one of six sectors at random. That callback spins the pointer to the sector, then grants
 * that sector's DialInfo award from the static table. Each unit of the award becomes a flying icon
 * that travels to the gold counter. The chosen index is the state shared by Turn, TurnAnim and
 * GetAward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class DialPanel : BasePanel {

  public Button turn;
  public Button gain;
  public Button exit;
  public Transform pointer;
  public Transform award;
  public Transform gold;
  public Text goldText;
  private int index;// Use this for initialization
	void Start () {
      turn.gameObject.SetActive(true);
			turn.onClick.AddListener(Turn);
			gain.onClick.AddListener(Gain);
			exit.onClick.AddListener(Exit);
	}
  public override void Show()
  {
    base.Show();
    gain.gameObject.SetActive(false);
    exit.gameObject.SetActive(true);
    turn.gameObject.SetActive(true);
    // The spin angle in TurnAnim is relative, so the pointer is reset to a fixed start each time
    // the panel opens.
    pointer.rotation = Quaternion.Euler(0,0,180);
    UpdateGold();
  }
  public void UpdateGold()
  {
    goldText.text = Singleton2<GameData>.Instance.PlayerInfo.Gold.ToString();
  }

  public void Gain()
  {

  }
  public void Exit()
  {
    Close();
  }
  public void Turn() {
    ControlsBase<AdControl>.Instance.ShowRwAd("lottery_video",()=>{
      // Turn is hidden only after the ad succeeds, so each ad buys one spin; Show makes it visible
      // again.
      turn.gameObject.SetActive(false);
      // The integer Range excludes its upper bound, so index is 0 to 5, one per 60-degree sector.
      index = UnityEngine.Random.Range(0,6);
      TurnAnim();
    },()=>{

    },()=>{

    });

  }
  public void TurnAnim() {
    // The spin is four full turns plus 60 degrees per sector, and the time grows with the angle.
    // For example, index 2 gives -1560 degrees over 0.05 × 26 = 1.3 s.
    pointer.DOBlendableRotateBy(new Vector3(0,0,(-1440-60*index)),0.05f*(24+index),RotateMode.WorldAxisAdd).OnComplete(TurnEnd);
  }
  public void TurnEnd()
  {
    GetAward();
  }

  public void GetAward()
  {
    List<DialInfo> infoList = Singleton2<StaticData>.Instance.GetDialInfoList();
    // If the dial table has fewer rows than the index, nothing is granted, but the gold text is
    // still refreshed.
    if (index < infoList.Count) {
      DialInfo info = infoList[index];
      Sprite sprite = null;
      switch (info.AwardType) {
        case AwardType.Gold:
          sprite = Resources.Load<Sprite>("Textures/coin");
          Singleton2<GameData>.Instance.AddGold(info.Num);
          break;
        case AwardType.SmokeBall:
          sprite = Resources.Load<Sprite>("Textures/ShuffleBallIcon");
          Singleton2<GameData>.Instance.AddSmokeBall(info.Num);
          break;
        case AwardType.HeavyBall:
          sprite = Resources.Load<Sprite>("Textures/JokerBallIcon");
          Singleton2<GameData>.Instance.AddHeavyBall(info.Num);
          break;
        default:
          break;
      }
      // Num sets both the amount and the icon count, so a 50-gold award spawns 50 icons scattered
      // within ±200 units of award.
      for (int i = 0; i < info.Num; i++) {
        GameObject obj = MonoSingleton<ObjectPool>.Instance.Spawn("DialItem","UI/",award);
        obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200f,200f),UnityEngine.Random.Range(-200f,200f),0);
        obj.GetComponent<DialItem>().SetIcon(sprite,gold.position);
      }
    }
    UpdateGold();
  }
}
