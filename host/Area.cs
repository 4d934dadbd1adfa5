// The Area scenes (one builder for Area1..Area8): the managers, the master canvas with its views, the game canvas with the
// road, its trigger zones, 12 merge and 12 fire slots, the trash and the tower spawner button.
using Doozy.Engine.UI;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>The road's waypoints in world units: enemies walk them in order.</summary>
    public static readonly Vector2[] RoadPoints =
    {
        new Vector2(-6, 5), new Vector2(5, 5), new Vector2(5, 1), new Vector2(-5, 1), new Vector2(-5, -3), new Vector2(6, -3)
    };

    /// <summary>
    /// Builds every area scene the same way. Nothing here reads which area is loading, so Area1 to
    /// Area8 get one layout.
    /// </summary>
    static void BuildArea()
    {
        MainCamera();

        // The canvases first: the managers read them in Awake.
        MasterCanvasUIManager master = Make<MasterCanvasUIManager>("MasterCanvas");
        master.masterCanvas = master.gameObject;
        master.gameObject.AddComponent<Canvas>();
        master.mainView = View("General", "Main", master.transform, true);
        master.shopView = View("General", "Shop", master.transform, false);
        master.chestOpenView = View("General", "ChestOpen", master.transform, false);
        master.autoMergeImage = Make<Image>("AutoMerge", master.mainView.transform);
        master.attack2xImage = Make<Image>("Attack2x", master.mainView.transform);
        master.energy2xImage = Make<Image>("Energy2x", master.mainView.transform);
        foreach (Image booster in new[] { master.autoMergeImage, master.attack2xImage, master.energy2xImage })
            booster.gameObject.AddComponent<Animator>();
        master.currentAreaText = Label("Area", master.mainView.transform);
        master.lastLevelNumberText = Label("LastLevel", master.mainView.transform);
        master.cardsCoinAmount = Label("Coins", master.mainView.transform);
        master.cardsGemAmount = Label("Gems", master.mainView.transform);
        master.shopCoinAmount = Label("ShopCoins", master.shopView.transform);
        master.shopGemAmount = Label("ShopGems", master.shopView.transform);
        // The five level boxes fill two parallel arrays by the same index: levelTextList[i] is the
        // Level label made as a child of levelImageList[i].
        master.levelImageList = new Image[5];
        master.levelTextList = new RTLTextMeshPro[5];
        for (int i = 0; i < 5; i++)
        {
            master.levelImageList[i] = Make<Image>("LevelBox" + i, master.mainView.transform);
            master.levelTextList[i] = Label("Level", master.levelImageList[i].transform);
        }
        master.fightBossButton = Make<Button>("FightBossButton", master.mainView.transform);
        master.btn2xTime = Make<Button>("2xTimeButton", master.mainView.transform);
        master.btn2xTime.gameObject.AddComponent<Animator>();
        // Cards.Build runs only once the master canvas's views, labels and buttons are all
        // assigned.
        Cards.Build(master);

        GameCanvasUIManager canvas = Make<GameCanvasUIManager>("GameCanvas");
        canvas.gameCanvas = canvas.gameObject;
        // Slot positions below are set with transform.position, which is in world units. This 0.01
        // scale therefore shrinks only the canvas's local offsets, not where the slots land.
        canvas.transform.localScale = Vector3.one * 0.01f;
        canvas.energyAmountText = Label("Energy", canvas.transform);
        canvas.towerSpawnerCostText = Label("SpawnerCost", canvas.transform);
        canvas.towerSpawnerLevelText = Label("SpawnerLevel", canvas.transform);
        canvas.mergeArea = Make<Transform>("MergeArea", canvas.transform);
        canvas.mergeAreaImage = Make<Transform>("MergeAreaImage", canvas.transform);
        canvas.fireArea = Make<Transform>("FireArea", canvas.transform);
        canvas.fireAreaImage = Make<Transform>("FireAreaImage", canvas.transform);
        for (int i = 0; i < 12; i++)
        {
            // Merge slots form two rows of six. x = -4.5 + 1.8 * column gives -4.5 to 4.5, with
            // the first six at y -5 and the rest at y -6.5; slot 7, for example, sits at (-2.7,
            // -6.5).
            var merge = new Vector3(-4.5f + 1.8f * (i % 6), i < 6 ? -5f : -6.5f);
            // Fire slots form two rows of six, x from -4 to 4 in steps of 1.6, at y 3 and -1.
            // These rows lie midway between the road's legs at y 5, 1 and -3; slot 11 sits at (4,
            // -1).
            var fire = new Vector3(-4f + 1.6f * (i % 6), i < 6 ? 3f : -1f);
            Slot("Merge", i, canvas.mergeArea, canvas.mergeAreaImage, merge);
            Slot("Fire", i, canvas.fireArea, canvas.fireAreaImage, fire);
        }
        canvas.trashGameObject = Make<UITowerDropHandler>("Trash", canvas.transform).gameObject;
        canvas.trashGameObject.SetActive(false);
        Button spawner = Make<Button>("TowerSpawnerButton", canvas.transform);
        canvas.towerSpawnerButton = spawner.gameObject;
        // Enemies get a parent at the scene root, outside the scaled game canvas.
        canvas.enemiesParent = Make<Transform>("Enemies");

        Transform road = Make<Transform>("Road");
        // Each waypoint's world position is one RoadPoints entry, and the index in its name
        // matches the order enemies walk.
        for (int i = 0; i < RoadPoints.Length; i++) Make<Transform>("Waypoint" + i, road).position = RoadPoints[i];
        // A 0.5 by 2 trigger box standing across the road's first leg (y 5, from x -6 to 5), two
        // units past the start.
        Zone<EnemyPrepare>("EnemyPrepareZone", new Vector2(-4, 5), new Vector2(0.5f, 2));
        // The target zone sits on the road's last waypoint, (6, -3), where the walk ends.
        Zone<TargetEnemyZone>("TargetEnemyZone", RoadPoints[RoadPoints.Length - 1], new Vector2(0.6f, 2));

        // The managers, in the order their Awake and OnEnable calls need each other.
        Pieces.Audio(Make<AudioManager>("AudioManager"));
        Make<TutorialManager>("TutorialManager");
        Make<CardManager>("CardManager");
        Make<PositionManager>("PositionManager");
        Make<TowerManager>("TowerManager");
        Make<ChestManager>("ChestManager");
        EnemySpawner enemySpawner = Make<EnemySpawner>("EnemySpawner");
        enemySpawner.Road = road;
        enemySpawner.bossPrefab = (GameObject)Resources.Load("Prefabs/Enemies/Boss");
        // Enum.GetValues lists values in order of their underlying numbers, so enemiesPrefab[i]
        // holds the prefab loaded from the path named after types[i]. Prefabs.Register set up
        // those paths during Boot, before any scene is built.
        var types = (EnemySpawner.EnemyType[])System.Enum.GetValues(typeof(EnemySpawner.EnemyType));
        enemySpawner.enemiesPrefab = new EnemySpawner.EnemyPrefab[types.Length];
        for (int i = 0; i < types.Length; i++)
            enemySpawner.enemiesPrefab[i] = new EnemySpawner.EnemyPrefab { enemyType = types[i], enemyPrefab = (GameObject)Resources.Load("Prefabs/Enemies/" + types[i]) };
        Make<SpecialOfferManager>("SpecialOfferManager");
        Make<DailyRewardManager>("DailyRewardManager");
        Online.Build();
        Make<UIManager>("UIManager");
        GameManager game = Make<GameManager>("GameManager");
        // Both buttons are wired to GameManager methods by name strings, so renaming CreateTower
        // or FightBoss means changing these strings too.
        spawner.onClick.AddPersistentListener(game, "CreateTower");
        master.fightBossButton.onClick.AddPersistentListener(game, "FightBoss");
        Boosters.Build(master);
        Shop.Build(master);
        Pieces.Area(master, canvas);
    }

    /// <summary>
    /// Each slot is two objects at one world position: a drop handler under the area and an image
    /// under the image parent. Both are named by kind and index, such as MergeSlot3 and
    /// MergeSlotImage3.
    /// </summary>
    static void Slot(string kind, int index, Transform area, Transform images, Vector3 position)
    {
        UITowerDropHandler slot = Make<UITowerDropHandler>(kind + "Slot" + index, area);
        slot.transform.position = position;
        Image image = Make<Image>(kind + "SlotImage" + index, images);
        image.transform.position = position;
    }

    /// <summary>
    /// Makes a trigger box of the given size with T as its script, at a scene-root position; the
    /// Vector2 becomes z = 0.
    /// </summary>
    static void Zone<T>(string name, Vector2 position, Vector2 size) where T : MonoBehaviour
    {
        T zone = Make<T>(name);
        zone.transform.position = position;
        BoxCollider2D box = zone.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
    }
}
