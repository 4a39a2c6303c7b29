/*
 * Keeps a scene-wide set of panel references. Awake claims the static instance. If Instance is
 * read before any Awake, it creates an empty UIManager object whose panel fields are all null.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	private static UIManager m_instance;
	public StartPanel StartPanel;
	public GamePanel GamePanel;
	public SetPanel SetPanel;
	public OverPanel OverPanel;
	public ExitPanel ExitPanel;
	public PropsPanel propsPanel;
	public ShopPanel ShopPanel;
	public DialPanel DialPanel;
	public HomePanel HomePanel;
	public static UIManager Instance{
		get{
			if (m_instance==null) {
				GameObject go = new GameObject();
				m_instance = go.AddComponent<UIManager>();
				go.name = "UIManager";
			}
			return m_instance;
		}
	}

	void Awake () {
		m_instance = this;
	}
}
