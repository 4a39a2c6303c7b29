/*
 * One scene segment. Init sets the gate level and background and shows the ball or the cube
 * display by mode. OpenUpAisle and CloseUpAisle swap the top passage with the top wall during a
 * scene change, and origin gives BattleManager the spawn height and the centre of its room check.
 */
using DG.Tweening;
using UnityEngine;

public class SceneObjItem : MonoBehaviour
{
	public void Init(int level, string bgName)
	{
		this.SetLevel(level);
		this.CutBg(bgName);
		if (BattleManager.Instance.gameType == GameType.BallSZ)
		{
			// Ball mode hides only the ball's renderer, while the cube display object is
			// deactivated as a whole.
			this.ball.GetComponent<MeshRenderer>().enabled = true;
			this.cube.gameObject.SetActive(false);
		}
		else
		{
			this.ball.GetComponent<MeshRenderer>().enabled = false;
			this.cube.gameObject.SetActive(true);
		}
	}

	public void Next()
	{
		this.plank.Next();
	}

	public void SetLevel(int level)
	{
		this.plank.SetLevel(level);
	}

	public void CutBg(string name)
	{
		// With no sprite renderer the skin change is skipped; otherwise the sprite loads from
		// Textures/skin/ by name.
		if (this.sprite != null)
		{
			this.sprite.sprite = Resources.Load<Sprite>("Textures/skin/" + name);
		}
	}

	public void OpenUpAisle()
	{
		this.upAisle.gameObject.SetActive(true);
		this.upWall.gameObject.SetActive(false);
		this.upWallSprite.gameObject.SetActive(false);
	}

	public void CloseUpAisle()
	{
		this.upAisle.gameObject.SetActive(false);
		this.upWall.gameObject.SetActive(true);
		this.upWallSprite.gameObject.SetActive(true);
	}

	public Transform upAisle;
	public Transform upWall;
	public Transform upWallSprite;
	public Planks plank;
	public Transform origin;
	public Transform indicate;
	public SpriteRenderer sprite;
	public GameObject ball;
	public GameObject cube;
}
