using UnityEngine;
using UnityEngine.UI;

public class OverPanel : BasePanel {
	public void Show(bool isWin)
	{
		Show();
	}
}
