using UnityEngine;
using UnityEngine.UI;

public class StartPanel : BasePanel {
}
