/*
 * At startup shows the splash and banner ads, loads static data and turns off multi-touch; Escape
 * (the Android back key) opens the exit panel.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    private void Awake()
    {
        ControlsBase<AdControl>.Instance.ShowSplash();
        ControlsBase<AdControl>.Instance.ShowBanner();
        Singleton2<StaticData>.Instance.InitInfo();
        Input.multiTouchEnabled = false;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.Instance.ExitPanel.Open();
        }
    }
}
