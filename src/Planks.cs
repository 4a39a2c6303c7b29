/*
 * A gate that opens when a piece of at least its level lands on it. Child PlanksItem colliders
 * report to TestLevel, which pauses the game and calls Unlock 1.5 s later. Unlock sends the piece
 * to the gate's display object and starts NextLevel. Then, 0.6 s later, it replays the animation,
 * shows an interstitial ad, pushes every piece up and disables both colliders; SetLevel re-arms
 * the gate.
 */
using DG.Tweening;
using UnityEngine;

public class Planks : MonoBehaviour
{
    public Cube ball;
    public Cube cube;
    public Transform lockRing;
    private Animator anim;
    public PlanksItem[] items;
    public BoxCollider box;
    public BoxCollider box2;

    private void Start()
    {
        this.anim = base.transform.GetComponent<Animator>();
        // Each child part gets a back reference so its collisions reach TestLevel.
        this.items = base.transform.GetComponentsInChildren<PlanksItem>();
        for (int i = 0; i < this.items.Length; i++)
        {
            this.items[i].Init(this);
        }
    }

    public void OnDisable()
    {
        // Restores the lock ring and display ball scale whenever the segment is disabled.
        this.lockRing.localScale = new Vector3(1.251022f, 1.251022f, 1.251022f);
        this.ball.transform.localScale = Vector3.one;
    }

    public void Next()
    {
        this.anim.SetTrigger("GoOn");
    }

    public void ResetAnim()
    {
    }

    public void SetLevel(int level)
    {
        if (BattleManager.Instance.gameType == GameType.BallSZ)
        {
            this.ball.SetLevel(level, true);
        }
        else
        {
            this.cube.SetLevel(level, true);
        }
        // Non-ball modes also set the display cube's size to 0.5.
        if (BattleManager.Instance.gameType != GameType.BallSZ)
        {
            this.cube.SetSize(0.5f, false);

        }
        // Re-arms the gate: isOpen is cleared and both colliders are enabled.
        this.isOpen = false;
        this.box.enabled = true;
        this.box2.enabled = true;
    }
    private bool isOpen;

    public void TestLevel(Collision collision)
    {
        // One qualifying hit starts the sequence; later hits are ignored until SetLevel.
        if (this.isOpen)
        {
            return;
        }
        if (collision.transform.gameObject.tag == "Cube")
        {
            Cube hitCube = collision.transform.GetComponent<Cube>();
            if (hitCube != null)
            {
                int gateLevel = 0;
                if (BattleManager.Instance.gameType == GameType.BallSZ)
                {
                    gateLevel = this.ball.levelNum;
                }
                else
                {
                    gateLevel = this.cube.levelNum;
                }
                // The piece must be at least the level shown on the gate's display object for the
                // current mode.
                if (hitCube.levelNum >= gateLevel)
                {
                    if (BattleManager.Instance.isPause)
                    {
                        return;
                    }
                    this.isOpen = true;
                    this.Next();
                    BattleManager.Instance.PauseGame();
                    TimerSystem.Instance.AddTimeTask(delegate
                    {
                        this.Unlock(hitCube);
                    }, 1.5f, 1, false, PETimeUnity.Second);
                }
            }
        }
    }

    public void Unlock(Cube cube)
    {
        if (BattleManager.Instance.gameType == GameType.BallSZ)
        {
            cube.Unlock(this.ball.transform);
        }
        else
        {
            cube.Unlock(this.cube.transform);
        }
        TimerSystem.Instance.AddTimeTask(delegate
        {
            this.Next();
            ControlsBase<AdControl>.Instance.ShowIntAd("level_up", null, null);
            BattleManager.Instance.ShakeUp();
            this.box.enabled = false;
            this.box2.enabled = false;
        }, 0.6f, 1, false, PETimeUnity.Second);
        // NextLevel runs at once, while the collider-disabling step waits 0.6 s on the timer.
        BattleManager.Instance.NextLevel();
    }
}
