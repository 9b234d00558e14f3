using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the engine's scene files would: the menu and Level_1 to Level_10.
/// </summary>
public static class Scenes
{
    public const int LevelCount = 10;

    public static void RegisterAll()
    {
        EngineHost.RegisterScene("MenuSence", BuildMenu);
        for (int n = 1; n <= LevelCount; n++)
        {
            int level = n;
            EngineHost.RegisterScene("Level_" + n, () => BuildLevel(level));
        }
    }

    static void BuildMenu()
    {
        Transform canvas = MakeCanvas();
        Camera camera = MakeCamera(new Vector3(0, 0, -10));
        // Made inactive so the fields are set before Awake, as a scene file would have them.
        GameObject go = new GameObject("CtrlMenuUIController");
        go.SetActive(false);
        CtrlMenuUIController ctrl = go.AddComponent<CtrlMenuUIController>();
        ctrl.canvas = canvas;
        ctrl.mainCamera = camera;
        go.SetActive(true);
    }

    /// <summary>
    /// Player at (0,0,-8) defending the Crystal at (0,0,-14); 2 + n/3 enemies along z = 14, the
    /// i-th of level min(5, 1 + (n - 1 + i) / 2); the player's tank Player up to level 3, PlayerLV2
    /// up to 6, then PlayerLV3; survival total 4 + 2n.
    /// </summary>
    static void BuildLevel(int n)
    {
        Transform canvas = MakeCanvas();
        Vector3 playerPoint = new Vector3(0, 0, -8);
        // The battle camera is also the UI camera: 20 above the player's start, looking down.
        Camera camera = MakeCamera(playerPoint + new Vector3(0, 20, 0));
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.gameObject.AddComponent<CameraFollow>();

        GameObject ui = new GameObject("CtrlUIBattleScenceController");
        ui.SetActive(false);
        CtrlUIBattleScenceController uiCtrl = ui.AddComponent<CtrlUIBattleScenceController>();
        uiCtrl.canvas = canvas;
        uiCtrl.uiCamera = camera;
        ui.SetActive(true);

        GameObject fps = new GameObject("FPS");
        fps.transform.SetParent(canvas);
        fps.AddComponent<Fps>().guiText = fps.AddComponent<Text>();

        MakeBox("Ground", "Untagged", new Vector3(0, -0.5f, 0), new Vector3(80, 1, 80));
        Vector3[] stones = { new Vector3(-6, 1, 2), new Vector3(6, 1, 2), new Vector3(-12, 1, -6), new Vector3(12, 1, -6), new Vector3(0, 1, 6 + n % 3) };
        foreach (Vector3 p in stones)
        {
            MakeBox("Stone", "Stones", p, new Vector3(2, 2, 2));
        }

        GameObject crystal = new GameObject("Crystal");
        crystal.transform.position = new Vector3(0, 0, -14);
        crystal.AddComponent<Crystal>();
        BoxCollider box = crystal.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(2, 2, 2);

        int count = 2 + n / 3;
        string[] prefabs = new string[count];
        Vector3[] points = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            prefabs[i] = "EnemyLV" + System.Math.Min(5, 1 + (n - 1 + i) / 2);
            points[i] = new Vector3(-15 + 30f * i / (count - 1), 0, 14);
        }
        CtrlGameController game = new GameObject("CtrlGameController").AddComponent<CtrlGameController>();
        game.mPlayerPrefab = n <= 3 ? "Player" : n <= 6 ? "PlayerLV2" : "PlayerLV3";
        game.mPlayerPoint = playerPoint;
        game.mEnemyPrefabs = prefabs;
        game.mEnemyPoints = points;
        game.mSurvivalTotal = 4 + 2 * n;
    }

    static Transform MakeCanvas()
    {
        GameObject go = new GameObject("Canvas");
        go.AddComponent<Canvas>();
        return go.transform;
    }

    static Camera MakeCamera(Vector3 position)
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    static void MakeBox(string name, string tag, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
    }
}
