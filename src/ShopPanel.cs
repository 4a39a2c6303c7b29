using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : BasePanel {
}
