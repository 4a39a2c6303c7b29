/*
 * Shows or hides a panel through its CanvasGroup: alpha controls visibility and blocksRaycasts
 * controls whether it takes clicks.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour {

	private CanvasGroup group;
	public virtual void Awake()
	{
		group = transform.GetComponent<CanvasGroup>();
	}
	public virtual void Close()
	{
		group.alpha = 0;
		group.blocksRaycasts = false;
	}
	public virtual void Show()
	{
		group.alpha = 1;
		group.blocksRaycasts = true;
	}

}
