using UnityEngine;
using UnityEngine.UI;

public class SetPanel : BasePanel {
}
