/*
 * A flying reward icon: it takes a sprite, waits 0.5 s, moves to a world target over 0.5 s, then
 * returns itself to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialItem : MonoBehaviour {

	public Image icon;
	public void SetIcon(Sprite sprite,Vector3 target)
	{
		icon.sprite = sprite;
    transform.DOMove(target,0.5f).OnComplete(()=>
    {
      MonoSingleton<ObjectPool>.Instance.Unspawn(gameObject);
    }).SetDelay(0.5f);
	}
}
