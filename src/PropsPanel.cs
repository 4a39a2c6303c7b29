using UnityEngine;
using UnityEngine.UI;

public class PropsPanel : BasePanel {
}
