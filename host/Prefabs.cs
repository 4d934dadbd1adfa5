// The start program's prefabs, registered at the Resources paths the game loads: towers, enemies and boss, the trap
// collider, and the floating texts. Art is blank; sizes are in world units (the game canvas is scaled 0.01).
using System;
using RTLTMPro;
using UnityEngine;

public static class Prefabs
{
    /// <summary>
    /// The array order sets each tower's towerID (SingleTarget 0 up to Break 4). Each name must
    /// match a TowerRace value for Enum.Parse.
    /// </summary>
    public static readonly string[] Races = { "SingleTarget", "Poison", "Freeze", "Splash", "Break" };

    public static void Register()
    {
        Popups.Register();
        foreach (string race in Races)
            for (int n = 1; n <= 4; n++)
            {
                string type = "Tower" + n;
                Resources.Register("Prefabs/Towers/" + race + "/" + type, () => Tower(race, type));
            }
        foreach (EnemySpawner.EnemyType type in Enum.GetValues(typeof(EnemySpawner.EnemyType)))
        {
            Resources.Register("Prefabs/Enemies/" + type, () => Enemy(type.ToString(), GameManager.LevelType.Normal));
        }
        Resources.Register("Prefabs/Enemies/Boss", () => Enemy("Boss", GameManager.LevelType.Boss));
        Resources.Register("Prefabs/Towers/Projectiles/TrapCollider", TrapCollider);
        Resources.Register("Prefabs/UI/NotifyText", () => Text<PopupText>("NotifyText"));
        Resources.Register("Prefabs/UI/PopupText", () => Text<PopupText>("PopupText"));
        Resources.Register("Prefabs/UI/PopupShieldText", () => Text<PopupShieldText>("PopupShieldText"));
    }

    static GameObject Tower(string race, string type)
    {
        var go = new GameObject(race + type);
        UITower ui = go.AddComponent<UITower>();
        // Enum.Parse throws if the name is not a value of the enum.
        ui.towerRace = (TowerManager.TowerRace)Enum.Parse(typeof(TowerManager.TowerRace), race);
        ui.towerName = (TowerManager.TowerType)Enum.Parse(typeof(TowerManager.TowerType), type);
        ui.towerID = Array.IndexOf(Races, race);
        ui.levelText = Child<RTLTextMeshPro>(go, "LevelText");
        // Adds the tower's own script: the class named by race and type together (for example
        // FreezeTower3), looked up in UITower's assembly.
        go.AddComponent(typeof(UITower).Assembly.GetType(race + type));
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<UITowerDragHandler>();
        go.AddComponent<Tower>();
        Child<Transform>(go, "MergeImage");
        return go;
    }

    static GameObject Enemy(string name, GameManager.LevelType type)
    {
        var go = new GameObject(name) { tag = "Enemy" };
        // A boss gets a collider radius of 0.4, twice the 0.2 of other enemies.
        go.AddComponent<CircleCollider2D>().radius = type == GameManager.LevelType.Boss ? 0.4f : 0.2f;
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<EnemyMove>();
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.enemyType = type;
        // Only the enemy type named Shield starts shielded.
        enemy.isShielded = name == "Shield";
        // SceneFiller runs before the two lines below so that shieldImage and iceImage have
        // objects to switch on or off.
        SceneFiller.Fill(enemy);
        enemy.shieldImage.gameObject.SetActive(enemy.isShielded);
        enemy.iceImage.gameObject.SetActive(false);
        return go;
    }

    static GameObject TrapCollider()
    {
        var go = new GameObject("TrapCollider");
        var collider = go.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.enabled = false;
        TrapCollider trap = go.AddComponent<TrapCollider>();
        trap.fireFX = new GameObject("FireFX");
        trap.fireFX.AddComponent<ParticleSystem>();
        trap.fireFX.transform.SetParent(go.transform, false);
        return go;
    }

    static GameObject Text<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RTLTextMeshPro>();
        go.AddComponent<T>();
        return go;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // As in Game.Make, a Transform request returns the object's own Transform. Unlike Make,
        // children made here are not handed to SceneFiller.
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }
}
