// The host's part: the scene and prefabs that the Unity editor would hold, built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>A fresh scene: camera, Main, BattleManager, UIManager with its panels, and the prefabs.</summary>
    public static void Build()
    {
        Host.Reset();
        RegisterPrefabs();
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 3f, -10f);
        new GameObject("Main").AddComponent<Main>();
        GameObject battle = Inactive("BattleManager", null);
        battle.AddComponent<BattleManager>().audio = battle.AddComponent<AudioSource>();
        GameObject ui = Inactive("UIManager", null);
        UIManager manager = ui.AddComponent<UIManager>();
        foreach (FieldInfo field in typeof(UIManager).GetFields())
        {
            if (!typeof(BasePanel).IsAssignableFrom(field.FieldType)) continue;
            GameObject panel = Child(field.FieldType.Name, ui.transform);
            CanvasGroup group = panel.AddComponent<CanvasGroup>();
            group.alpha = field.FieldType == typeof(HomePanel) ? 1f : 0f;
            group.blocksRaycasts = group.alpha > 0f;
            Component component = panel.AddComponent(field.FieldType);
            Fill(component, panel.transform);
            field.SetValue(manager, component);
        }
        GamePanel game = manager.GamePanel;
        game.gold.transform.parent = Child("goldHolder", game.transform).transform;
        game.ReopenPanel.gameObject.SetActive(false);
        game.confirm.transform.parent = game.ReopenPanel;
        game.backBtn.transform.parent = game.ReopenPanel;
        // An inspector-set listener: HomePanel's dial button opens the prize wheel.
        Child("dialBtn", manager.HomePanel.transform).AddComponent<Button>().onClick.AddListener(() => UIManager.Instance.DialPanel.Show());
        battle.SetActive(true);
        ui.SetActive(true);
    }

    /// <summary>A child object, named after the field, for each Button, Text, Image and Transform field (arrays as long as their tables).</summary>
    static void Fill(Component panel, Transform parent)
    {
        foreach (FieldInfo field in panel.GetType().GetFields())
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (type != typeof(Button) && type != typeof(Text) && type != typeof(Image) && type != typeof(Transform)) continue;
            if (!field.FieldType.IsArray)
            {
                field.SetValue(panel, Part(field.Name, type, parent));
                continue;
            }
            Array array = Array.CreateInstance(type, TableRows(field.Name));
            for (int i = 0; i < array.Length; i++) array.SetValue(Part(field.Name + i, type, parent), i);
            field.SetValue(panel, array);
        }
    }

    static int TableRows(string field)
    {
        StaticData data = Singleton2<StaticData>.Instance;
        if (field.StartsWith("buy")) return data.GetPropShopInfoList().Count;
        return field.StartsWith("ball") ? data.GetBallInfoList().Count : data.GetSkinInfoList().Count;
    }

    static Component Part(string name, Type type, Transform parent)
    {
        GameObject go = Child(name, parent);
        return type == typeof(Transform) ? go.transform : go.AddComponent(type);
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        return go;
    }

    static GameObject Box(string name, Transform parent, float x, float y, float width, float height, string tag)
    {
        GameObject go = Child(name, parent);
        go.tag = tag;
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 4f);
        return go;
    }

    static void RegisterPrefabs()
    {
        foreach (string name in new[] { "Cube", "Ball", "Cube_Joker", "Ball_Joker", "Cube_Shuffle", "Ball_Shuffle" })
        {
            Host.RegisterPrefab(name, Piece(name, name.StartsWith("Ball")));
        }
        Host.RegisterPrefab("Changjing", Stage());
        GameObject explode = Inactive("Explode", null);
        explode.AddComponent<DestroyMe>();
        Child("flash", explode.transform);
        Child("ring", explode.transform).AddComponent<SpriteRenderer>();
        Host.RegisterPrefab("Explode", explode);
        GameObject dialItem = Inactive("DialItem", null);
        dialItem.AddComponent<DialItem>().icon = Child("icon", dialItem.transform).AddComponent<Image>();
        Host.RegisterPrefab("UI/DialItem", dialItem);
    }

    /// <summary>A piece: tag and layer Cube (Ball), kinematic trigger body of size 1, two materials.</summary>
    static GameObject Piece(string name, bool ball)
    {
        GameObject go = Inactive(name, null);
        go.tag = "Cube";
        go.layer = LayerMask.NameToLayer(ball ? "Ball" : "Cube");
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        Collider collider = ball ? go.AddComponent<SphereCollider>() : (Collider)go.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        Display(go);
        return go;
    }

    static Cube Display(GameObject go)
    {
        Host.SetMaterials(go.AddComponent<MeshRenderer>(), 2);
        Cube cube = go.AddComponent<Cube>();
        cube.mesh = go.AddComponent<MeshFilter>();
        return cube;
    }

    /// <summary>One stage, local to its root: shaft walls at x = -2 and 2, the gate's floor halves, the upper wall and aisle.</summary>
    static GameObject Stage()
    {
        GameObject root = Inactive("Changjing", null);
        SceneObjItem item = root.AddComponent<SceneObjItem>();
        item.origin = Child("origin", root.transform).transform;
        item.origin.localPosition = new Vector3(0f, 7.5f, 0f);
        Box("wallLeft", root.transform, -2.5f, 3.4f, 1f, 12.8f, "Changjing");
        Box("wallRight", root.transform, 2.5f, 3.4f, 1f, 12.8f, "Changjing");
        item.upWall = Box("upWall", root.transform, 0f, 9.3f, 6f, 0.2f, "Changjing").transform;
        item.upAisle = Inactive("upAisle", root.transform).transform;
        item.upWallSprite = Child("upWallSprite", root.transform).transform;
        GameObject plank = Child("plank", root.transform);
        plank.AddComponent<Animator>();
        Planks planks = item.plank = plank.AddComponent<Planks>();
        planks.box = Box("box", plank.transform, -1.5f, -2.5f, 3f, 1f, "Changjing").GetComponent<BoxCollider>();
        planks.box.gameObject.AddComponent<PlanksItem>();
        planks.box2 = Box("box2", plank.transform, 1.5f, -2.5f, 3f, 1f, "Changjing").GetComponent<BoxCollider>();
        planks.box2.gameObject.AddComponent<PlanksItem>();
        planks.ball = Display(Child("ball", plank.transform));
        planks.cube = Display(Child("cube", plank.transform));
        planks.ball.transform.localPosition = planks.cube.transform.localPosition = new Vector3(0f, -2.5f, 0f);
        planks.lockRing = Child("lockRing", plank.transform).transform;
        item.ball = planks.ball.gameObject;
        item.cube = planks.cube.gameObject;
        item.indicate = Child("indicate", root.transform).transform;
        item.sprite = Child("sprite", root.transform).AddComponent<SpriteRenderer>();
        return root;
    }
}
