// The engine's part for the tests: builds what the game's scenes and prefabs would hold.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The constructor calls Fresh, so each test gets an empty world and a first-run save. The assembly
/// attribute above turns off parallel runs because these tests share static state such as
/// StageController.gameOver.
/// </summary>
public abstract class GameTest
{
    protected GameTest() => Fresh();

    /// <summary>A new device: an empty world and a first-run save.</summary>
    protected static void Fresh()
    {
        // Host.Reset empties the world. Static fields outlive objects, so a gameOver left true by
        // one test would end the next test's stage at once unless it is cleared here.
        Host.Reset();
        StageController.gameOver = StageController.triggerEvent = StageController.disableTriggerEvent = false;
        StageController.dropSwitch = false;
        StageController.borderLeft = StageController.borderRight = StageController.borderSky = StageController.borderFloor = 0;
        CameraController.eventTarget = null;
        DataManager.rewardDeactivate = false;
        DataManager.InitPlayerCharacterStats();
    }

    protected static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        // Objects without a parent stay at the scene root. Tags must match exactly, because tests
        // and scripts look objects up by tag.
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    protected static T Make<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component =>
        Make(name, parent, tag).AddComponent<T>();

    /// <summary>
    /// Registers the object under a Resources-style path and returns that same object, so callers
    /// can keep configuring it after registering.
    /// </summary>
    protected static GameObject Prefab(string path, GameObject go)
    {
        Host.AddResource(path, go);
        return go;
    }

    /// <summary>Texts of the live popups spawned from a UI prefab, each tagged with the prefab's name.</summary>
    protected static string[] Popups(string prefab) =>
        GameObject.FindGameObjectsWithTag(prefab).Select(g => g.GetComponent<Text>().text).ToArray();

    /// <summary>
    /// True when any line Host has logged contains the given text as a substring.
    /// </summary>
    protected static bool Logged(string part) => Host.Log.Any(l => l.Contains(part));

    /// <summary>
    /// Presses and releases go through CrossPlatformInputManager virtual buttons, so tests drive
    /// input by button name.
    /// </summary>
    protected static void Press(string button) => UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetButtonDown(button);
    protected static void Release(string button) => UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetButtonUp(button);

    /// <summary>The objects every scene of the game holds, and the prefabs the scripts load by path.</summary>
    protected void Common()
    {
        // The tags, including "AudioListner", are used exactly as written.
        Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        Make("Audio Listener", null, "AudioListner");
        Make<AdsController>("AdsController", null, "AdsController");
        // The clips are named "menu" and "battle" so tests can tell which one is playing by
        // AudioSource.clip.name.
        var music = Make<GameMusicController>("GameMusic", null, "GameMusic");
        music.gameObject.AddComponent<AudioSource>().loop = true;
        music.mainMenu = new AudioClip { name = "menu" };
        music.battleMusic = new[] { new AudioClip { name = "battle" } };
        // Each popup is tagged with its own name and points its component at its own Text.
        // Popups(name) finds the instances by that tag.
        foreach (string ui in new[] { "UI-FloatText", "UI-StageStatus" })
        {
            var text = Make<Text>(ui, null, ui);
            text.gameObject.AddComponent<BattleText>().popUp = text;
            text.gameObject.AddComponent<Animator>();
            Prefab("UI/" + ui, text.gameObject);
        }
        // UILevelUp writes into textLevel. For example, the wave popup's text is read back as
        // "WAVE\n1".
        foreach (string ui in new[] { "UI-LevelUpPopUp", "UI-NextWavePopUp", "UI-BonusPopUp" })
        {
            var text = Make<Text>(ui, null, ui);
            text.gameObject.AddComponent<UILevelUp>().textLevel = text;
            text.gameObject.AddComponent<Animator>();
            Prefab("UI/" + ui, text.gameObject);
        }
        // Effect and sound prefabs are named after their full path and registered under that path.
        foreach (string fx in new[] { "Effects/PowerPointPickUp", "Effects/Explosion-Force" })
            Prefab(fx, Make<ParticleSystem>(fx).gameObject);
        foreach (string sfx in new[] { "Audio/Sfx-pickUp", "Audio/Sfx-transformation" })
            Prefab(sfx, Make<Sfx>(sfx).gameObject);
        Prefab("UI/Target-Indicator", Make("Target-Indicator"));
        Prefab("UI/Target-Direction-Indicator", Make("Target-Direction-Indicator"));
        Prefab("UI/UI-MovesList", Make("UI-MovesList", null, "UI-MovesList"));
        // The three children are plain objects, so tests can read the result only through each
        // child's activeSelf.
        var gameOver = Make<UIGameOver>("UI-GameOver", null, "UI-GameOver");
        gameOver.gameObject.AddComponent<Animator>();
        gameOver.panelRetry = Make("Panel-Retry", gameOver.transform);
        gameOver.textSuccess = Make("Text-Success", gameOver.transform);
        gameOver.textFail = Make("Text-Fail", gameOver.transform);
        Prefab("UI/UI-GameOver", gameOver.gameObject);
        var key = Make<TierKey>("TierKey");
        Prefab("Items/TierKey", key.gameObject);
        Prefab("Items/PowerPoint", Make<PowerPointDrop>("PowerPoint").gameObject);
        Prefab("Items/EnemyPowerDrop", Make<AddPowerLevelOrb>("EnemyPowerDrop").gameObject);
        // The two flags exclude each other: "Bonus-EXP" sets isExpBonus, and "Bonus-PP" sets
        // isPowerPointBonus.
        foreach (string bonus in new[] { "Bonus-EXP", "Bonus-PP" })
        {
            var reward = Make<BonusRewardVideo>(bonus, null, bonus);
            reward.isExpBonus = bonus == "Bonus-EXP";
            reward.isPowerPointBonus = !reward.isExpBonus;
            // Each pass builds its own "Reward Tutorial" object and registers it under the same
            // path.
            reward.tutorialWindow = Prefab("UI/Reward Tutorial", Make("Reward Tutorial", null, "Reward Tutorial"));
            reward.infoWindow = Make("Info Window", reward.transform);
            reward.infoTextObject = reward.infoWindow.AddComponent<Text>();
            Prefab("Items/" + bonus, reward.gameObject);
        }
    }

    /// <summary>
    /// Each call builds a new inactive hub and registers it again as "UI/UI-Hub". The HP bar sits
    /// on the root, and the other bars and texts are children.
    /// </summary>
    protected static GameObject Hub()
    {
        var hub = Make<UICharacterHub>("UI-Hub");
        hub.HP_ProgressBar = hub.gameObject.AddComponent<Image>();
        hub.EN_ProgressBar = Make<Image>("EN", hub.transform);
        hub.HP_Text = Make<Text>("HP", hub.transform);
        hub.PLV_Text = Make<Text>("PLV", hub.transform);
        hub.LEVEL_Text = Make<Text>("LEVEL", hub.transform);
        hub.NAME_Text = Make<Text>("NAME", hub.transform);
        hub.HIGHSCORE_Text = Make<Text>("HIGHSCORE", hub.transform);
        hub.gameObject.SetActive(false);
        return Prefab("UI/UI-Hub", hub.gameObject);
    }

    /// <summary>A skin: a child of the fighter with its TransformationAbility and blast pivot.</summary>
    protected static TransformationAbility Skin(Transform fighter, string name, float multiplier)
    {
        // The skin is a child of the fighter. Its pivot sits 0.5 units up in local space, and its
        // effect is registered as "Effects/" + name, for example "Effects/Rice - Super".
        var skin = Make<TransformationAbility>(name, fighter);
        skin.gameObject.AddComponent<Animator>();
        skin.transformationName = name;
        skin.formPowerLevelMultiplier = multiplier;
        skin.blastPivot = Make("Blast Pivot", skin.transform).transform;
        skin.blastPivot.localPosition = new Vector3(0, 0.5f, 0);
        skin.transformationEffect = Make<ParticleSystem>("Transformation Effect").gameObject;
        Host.AddResource("Effects/" + name, skin.transformationEffect);
        return skin;
    }

    protected static GameObject Fighter(string name, string tag, Transform parent = null)
    {
        var go = Make(name, parent, tag);
        // A scale of (1, 2, 1) makes each fighter twice as tall as it is wide. Every fighter gets
        // its own hub from Hub().
        go.transform.localScale = new Vector3(1, 2, 1);
        go.AddComponent<CharacterStats>().UI_StatsHub = Hub();
        go.AddComponent<CharacterAttacks>();
        go.AddComponent<CharacterActions>();
        go.AddComponent<CharacterTargeting>();
        go.AddComponent<Collider>();
        return go;
    }

    protected static PhysicalAttack Attack(string path, float range = 1.5f)
    {
        // The object's name and attackName come from the last path segment. For example,
        // "PhysicalAttacks/Player/Combo - Double Strike" gives "Combo - Double Strike".
        var attack = Make<PhysicalAttack>(path.Split('/').Last());
        attack.attackName = attack.name;
        attack.attackRange = range;
        attack.startAttackDistance = 1f;
        Prefab(path, attack.gameObject);
        return attack;
    }

    protected static EnergyAttack Blast(string path)
    {
        // Blasts carry the "Blast" tag and a collider.
        var blast = Make<EnergyAttack>(path.Split('/').Last(), null, "Blast");
        blast.blastName = blast.name;
        blast.gameObject.AddComponent<Collider>();
        blast.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        // The fixed numbers are: speed 10, dieTimer 3, powerMultiplier 100, blastCost 20 and
        // fallTimer 0.3.
        blast.speed = 10; blast.dieTimer = 3; blast.powerMultiplier = 100; blast.blastCost = 20; blast.fallTimer = 0.3f;
        blast.explosion = Make<ParticleSystem>("Explosion").gameObject;
        blast.explosionSfx = Make<Sfx>("Sfx-Explosion").gameObject;
        blast.explosionSfx.GetComponent<AudioSource>().clip = new AudioClip { length = 2 };
        // The explosion and sound are registered under the blast path plus a suffix, for example
        // "EnergyAttacks/Player/Ki Blast Explosion".
        Host.AddResource(path + " Explosion", blast.explosion);
        Host.AddResource(path + " Sfx", blast.explosionSfx);
        Prefab(path, blast.gameObject);
        return blast;
    }

    /// <summary>The player prefab "Player-Rice": base skin "Rice" and the transformation "Rice - Super".</summary>
    protected GameObject PlayerPrefab()
    {
        var player = Fighter("Player-Rice", "Player");
        player.AddComponent<PlayerControls>();
        // The base skin has multiplier 1 and the super form has 3.
        Skin(player.transform, "Rice", 1);
        Skin(player.transform, "Rice - Super", 3);
        Attack("PhysicalAttacks/Player/Combo - Double Strike");
        Blast("EnergyAttacks/Player/Ki Blast");
        // The equipped name matches the name of the blast registered just above.
        DataManager.Equip(DataManager.smallBlast, "Ki Blast");
        return Prefab("Characters/Player Characters/Player-Rice", player);
    }

    /// <summary>An enemy as a wave prefab holds it, 5 units right of the wave's origin.</summary>
    protected GameObject Enemy(Transform wave, string name = "Clay Clone", long power = 20)
    {
        // Enemies are children of the wave object, placed 5 units along x from its origin.
        var enemy = Fighter(name, "Enemy", wave);
        enemy.transform.localPosition = new Vector3(5, 0, 0);
        var stats = enemy.GetComponent<CharacterStats>();
        stats.level = 1;
        stats.basePowerLevel = power;
        // Full power is three times the base power, so the default of 20 gives 60.
        stats.fullPowerLevel = power * 3;
        // The combo path includes the enemy name, so each enemy gets its own attack prefab, for
        // example "PhysicalAttacks/Enemy/Clay Clone 1-0-0 Combo".
        enemy.GetComponent<CharacterAttacks>().combo = Attack("PhysicalAttacks/Enemy/" + name + " Combo");
        var ai = enemy.AddComponent<EnemyAI>();
        ai.canAttack = ai.canBlock = true;
        Skin(enemy.transform, name, 1);
        return enemy;
    }

    /// <summary>A stage scene: the GameController with its StageController, borders and spawn point.</summary>
    protected StageController Stage(bool generated = false)
    {
        Common();
        // This unlock keeps the moves list closed by default. The moves-list test locks it again.
        DataManager.UnlockItem("Init Moves List");
        var stage = Make<StageController>("GameController", null, "GameController");
        stage.isGeneratedLevel = generated;
        var input = Make<UIPlayerControls>("UI_Player_Controls");
        // One Image serves as every button, icon and cooldown icon.
        input.teleportCooldownIcon = input.rushCooldownIcon = input.gameObject.AddComponent<Image>();
        input.buttonAttack = input.buttonBlast = input.buttonBlock = input.buttonEnergy = input.teleportCooldownIcon;
        input.iconAttack = input.iconBlast = input.iconEnergy = input.teleportCooldownIcon;
        stage.UI_PlayerInput = Prefab("UI/UI_Player_Controls", input.gameObject);
        stage.UI_stageController = Make("UI_PlayerHub");
        stage.playerSpawnPoint = Make("Spawn").transform;
        // The walls sit at x = -20 and x = 20, the floor at y = 0 and the sky at y = 15.
        stage.wallLeft = Make("Wall Left"); stage.wallLeft.transform.position = new Vector3(-20, 0, 0);
        stage.wallRight = Make("Wall Right"); stage.wallRight.transform.position = new Vector3(20, 0, 0);
        stage.floor = Make("Floor"); stage.floor.transform.position = new Vector3(0, 0, 0);
        stage.sky = Make("Sky"); stage.sky.transform.position = new Vector3(0, 15, 0);
        // The player prefab is registered at "Characters/Player Characters/Player-Rice".
        PlayerPrefab();
        return stage;
    }

    /// <summary>Challenge prefab "Challenges/Challenge-N" with one wave per entry, each of that many enemies.</summary>
    protected Challenge ChallengePrefab(int index, string scene, params int[] waves)
    {
        // Waves are named "Wave-{index}-{i}" and enemies "Clay Clone {index}-{i}-{e}". For
        // example, ChallengePrefab(1, "Stage-Forest", 1, 2) registers "Waves/Wave-1-0" with one
        // enemy and "Waves/Wave-1-1" with two. A count of 0 gives an empty wave.
        var challenge = Make<Challenge>("Challenge-" + index);
        challenge.sceneName = scene;
        challenge.waves = waves.Select((count, i) =>
        {
            var wave = Make("Wave-" + index + "-" + i);
            for (int e = 0; e < count; e++) Enemy(wave.transform, "Clay Clone " + index + "-" + i + "-" + e);
            return Prefab("Waves/" + wave.name, wave);
        }).ToArray();
        Prefab("Challenges/Challenge-" + index, challenge.gameObject);
        return challenge;
    }

    /// <summary>
    /// FindWithTag returns a single match, or null when nothing carries the tag.
    /// </summary>
    protected static GameObject Player() => GameObject.FindWithTag("Player");
    protected static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");
}
