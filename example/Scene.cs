// The scene of the game as the Unity scene would hold it, built in code for the engine stand-in:
// the game's classes on their objects, every inspector field they read set, blank placeholder art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Layer numbers given to enemy and ally characters through Obj.
    /// </summary>
    const int Enemy = 8, Ally = 9;
    /// <summary>
    /// Buttons by name. A list is kept because a name can be used twice: "restart" sits on both the
    /// menu and the end-game canvas.
    /// </summary>
    static readonly Dictionary<string, List<Button>> buttons = new Dictionary<string, List<Button>>();
    /// <summary>
    /// Level zones keyed by spawnerID. Level() fills this and Scene.Level reads it.
    /// </summary>
    static readonly Dictionary<int, GameObject> levels = new Dictionary<int, GameObject>();
    /// <summary>
    /// The one damage-number prefab handed to every HealthBar by Label.
    /// </summary>
    static GameObject damageNumber;

    /// <summary>
    /// Set during Build and read by Program to identify and print the main objects.
    /// </summary>
    public static GameObject Hero { get; private set; }
    public static GameObject Leader { get; private set; }
    public static GameObject Pet { get; private set; }
    public static GameObject MainCamera { get; private set; }
    public static GameObject Manager { get; private set; }
    public static GameObject Pool { get; private set; }
    public static GameObject Gate { get; private set; }
    public static GameObject Roof { get; private set; }
    public static GameObject Walker { get; private set; }

    // The level zone of that spawnerID (1-36, 100 the hidden level).
    public static GameObject Level(int id) => levels.TryGetValue(id, out GameObject go) ? go : null;

    // The button of that name; where two share a name (restart), the one on screen comes first.
    public static Button Button(string name)
    {
        // An unregistered name gives null, which Program reports as "no button".
        if (!buttons.TryGetValue(name, out var list)) return null;
        // Returns the first shown button, otherwise the first one registered. For "restart" the
        // menu's copy is registered before the end-game copy. So if only Canvas_EndGame is
        // enabled, its copy is returned, and if neither is, the menu's copy is.
        return list.Find(Shown) ?? list[0];
    }

    // A button can be clicked when it is active and every canvas above it is enabled.
    public static bool Shown(Button button)
    {
        if (!button.gameObject.activeInHierarchy) return false;
        // Walks from the button up to the root. One disabled canvas anywhere on the way hides the
        // button, e.g. "resume" while Canvas_Menu is disabled.
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }

    /// <summary>
    /// Clears both registries so that running Build again starts from empty rather than adding a
    /// second set of buttons and levels.
    /// </summary>
    public static void Build()
    {
        buttons.Clear();
        levels.Clear();
        // The damage-number prefab must exist before any Label is made, because Label hands it to
        // each HealthBar, and Character and the pet both call Label.
        damageNumber = Prefab(Obj("DamageNumber"));
        damageNumber.AddComponent<Text>();
        damageNumber.AddComponent<DamageInfo>();

        Manager = Obj("Manager", null, Vector3.zero, "Manager");
        // The text table is read from texts.tsv next to the program. File.ReadAllText throws if it
        // is missing, which stops the build here.
        Manager.AddComponent<TextManager>().textFile =
            new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "texts.tsv")));
        AdController ads = Manager.AddComponent<AdController>();

        Pool = Obj("Pool", null, Vector3.zero, "Pool");
        // The pool's prefabs are made before the hero and the level zones.
        BuildPool(Pool.AddComponent<ItemPooler>());

        // Hero and leader first: the camera and the HUD buttons refer to their components.
        Hero = Character("Hero", new Vector3(0, 0, 0), "Player", Ally, 4, true);
        PlayerController player = Hero.AddComponent<PlayerController>();
        PlayerInfo info = Hero.AddComponent<PlayerInfo>();
        Hero.AddComponent<PlayerStats>();
        player.autoMove = true;
        player.normalFX = Effect("NormalFX", true);
        player.healFX = Effect("HealFX", true);
        player.targetFX = Effect("TargetFX", false);
        player.buffHealFX = Effect("BuffHealFX", false);
        player.buffRegenFX = Effect("BuffRegenFX", false);
        player.buffAvoidFX = Effect("BuffAvoidFX", false);
        // The Skill child was created by Character as a trigger sphere of radius 1, so PlayerSkill
        // sits on that trigger.
        PlayerSkill skill = Hero.transform.Find("Skill").gameObject.AddComponent<PlayerSkill>();
        // Trap type 1 gets radius 1; types 2 and 3 get radius 0.5.
        skill.trapObject01 = Trap(1, 1);
        skill.trapObject02 = Trap(2, 0.5f);
        skill.trapObject03 = Trap(3, 0.5f);
        skill.trapFX01 = Effect("TrapFX01", true);
        skill.trapFX02 = Effect("TrapFX02", true);
        skill.trapFX03 = Effect("TrapFX03", true);
        skill.attackFX = Effect("AttackFX", true);

        Leader = Character("Leader", new Vector3(-2, 0, -1), "Hire", Ally, 3.5f, false);
        // The leader is a melee companion (attack type 1) that also serves as the source of the
        // hire buttons.
        HireController leader = Hire(Leader, 1);
        leader.hireInterval = 30;
        leader.hireSlot = 1;
        player.leader = Leader;

        // The pet is not built by Character: it has no tag, the default layer, no body collider
        // and its own set of clips.
        Pet = Obj("Pet", null, new Vector3(2, 0, -1));
        Agent(Pet, 4.5f);
        Clips(Pet, "Idle", "Run", "-Barking", "-Jump", "-Play");
        Pet.AddComponent<PetController>();
        Pet.AddComponent<PetAnim>();
        Obj("Skill", Pet.transform);
        Label(Pet);

        // The camera starts above and behind the origin, turned toward the hero, and SmoothFollow
        // then tracks the hero.
        MainCamera = Obj("Main Camera", null, new Vector3(0, 5, -10), "MainCamera");
        MainCamera.transform.LookAt(Hero.transform);
        MainCamera.AddComponent<Camera>();
        MainCamera.AddComponent<AudioSource>();
        SoundController sound = MainCamera.AddComponent<SoundController>();
        // Every public AudioClip field of SoundController gets a blank clip named after the field.
        // A new clip field therefore needs no change here.
        foreach (FieldInfo f in typeof(SoundController).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, Sound(f.Name));
        sound.musicNormalObject = Obj("MusicNormal", MainCamera.transform);
        sound.musicNormalObject.AddComponent<AudioSource>();
        sound.musicBattleObject = Obj("MusicBattle", MainCamera.transform);
        sound.musicBattleObject.AddComponent<AudioSource>();
        MainCamera.AddComponent<SmoothFollow>().target = Hero.transform;
        TimeController time = MainCamera.AddComponent<TimeController>();

        // The HUD needs the components made above. BuildWorld comes last, and its Gate and Walker
        // use the hero only through gate.player.
        BuildHud(info, player, skill, leader, sound, time, ads);
        BuildWorld();
    }

    static void BuildPool(ItemPooler pool)
    {
        pool.healObject = Pickup("HealItem", 1, 50);
        pool.regenObject = Pickup("RegenItem", 2, 50);
        pool.statObject = Pickup("StatItem", 3, 1);
        pool.hireObject = Pickup("HireItem", 4, 50);
        pool.spawnFX = Effect("SpawnFX", true);
        pool.spawnerFX = Effect("SpawnerFX", true);
        pool.poisonFX = Effect("PoisonFX", true);
        pool.wallFX = Effect("WallFX", true);
        pool.waypointFX = Effect("WaypointFX", true);
        pool.hireFX = Effect("HireFX", true);
        pool.lingFX = Effect("LingFX", true);
        // attackType, maxLife, attackDistance, agent speed, damageMultiplier, attackSpeed; spawnObject04 is the boss.
        float[,] enemies = {
            { 1, 100, 1.2f, 3, 1, 2.5f }, { 2, 80, 2.5f, 3, 1, 3 }, { 1, 300, 1.2f, 2.5f, 1.5f, 3 }, { 1, 1200, 1.5f, 2, 3, 3 },
            { 3, 120, 1.2f, 3, 1, 2.5f }, { 2, 100, 2.5f, 3, 1.2f, 3 }, { 1, 400, 1.2f, 2.5f, 2, 3 }, { 3, 500, 1.2f, 2.5f, 2, 3 },
            { 1, 150, 1.2f, 4, 1.2f, 2 }, { 2, 150, 2.5f, 3, 1.5f, 3 }, { 1, 600, 1.2f, 2.5f, 2.5f, 3 }, { 3, 800, 1.2f, 2.5f, 2.5f, 3 } };
        GameObject[] made = new GameObject[12];
        // ApplyDamage and ApplyDie cast every one of these effects, so none may stay empty.
        GameObject hit = Effect("HitFX", true), bleed = Effect("BleedFX", true), stun = Effect("StunFX", true),
            knock = Effect("KnockFX", true), die = Effect("DieFX", true), spit = Trap(7, 1.5f), poison = Trap(6, 0.5f);
        for (int i = 0; i < 12; i++)
        {
            // The agent speed comes from column 3. The names run spawnObject01 to spawnObject12.
            GameObject e = Character("spawnObject" + (i + 1).ToString("00"), Vector3.zero, "Target", Enemy, enemies[i, 3], false);
            // The boss row is drawn at double size.
            if (i == 3) e.transform.localScale = new Vector3(2, 2, 2);
            EnemyController c = e.AddComponent<EnemyController>();
            c.attackType = (int)enemies[i, 0];
            // Every enemy starts at full life, with life, maxLife and curMaxLife all equal to
            // column 1.
            c.life = c.maxLife = c.curMaxLife = enemies[i, 1];
            c.attackDistance = enemies[i, 2];
            c.damageMultiplier = enemies[i, 4];
            c.attackSpeed = enemies[i, 5];
            // All twelve kinds share the same five effect prefabs, which are created once before
            // the loop.
            c.normalFX = hit; c.bleedFX = bleed; c.stunFX = stun; c.knockFX = knock; c.dieFX = die;
            // Character kind numbers used across the scene: 1 for the hero (set in Character), 2
            // for companions, 3 for enemies.
            e.AddComponent<AnimController>().character = 3;
            EnemySkill s = e.transform.Find("Skill").gameObject.AddComponent<EnemySkill>();
            // Only the ranged kinds get a projectile: attack type 2 uses the spit trap (type 7)
            // and attack type 3 uses the poison trap (type 6). Melee kinds have none.
            if (c.attackType == 2) s.rangeSkill = spit;
            if (c.attackType == 3) s.rangeSkill = poison;
            made[i] = Prefab(e);
        }
        pool.spawnObject01 = made[0]; pool.spawnObject02 = made[1]; pool.spawnObject03 = made[2];
        pool.spawnObject04 = made[3]; pool.spawnObject05 = made[4]; pool.spawnObject06 = made[5];
        pool.spawnObject07 = made[6]; pool.spawnObject08 = made[7]; pool.spawnObject09 = made[8];
        pool.spawnObject10 = made[9]; pool.spawnObject11 = made[10]; pool.spawnObject12 = made[11];
        pool.hireObject01 = Prefab(HireKind("hireObject01", 1));
        pool.hireObject02 = Prefab(HireKind("hireObject02", 2));
        pool.hireObject03 = Prefab(HireKind("hireObject03", 3));
    }

    static GameObject HireKind(string name, int attackType)
    {
        GameObject go = Character(name, Vector3.zero, "Hire", Ally, 3.5f, false);
        Hire(go, attackType);
        return go;
    }

    // A leader or hired companion: 1 melee, 2 ranged, 3 healer.
    static HireController Hire(GameObject go, int attackType)
    {
        HireController c = go.AddComponent<HireController>();
        c.attackType = attackType;
        // Melee reach is 1.2. Ranged companions and healers reach 5.
        c.attackDistance = attackType == 1 ? 1.2f : 5;
        go.AddComponent<AnimController>().character = 2;
        HireSkill s = go.transform.Find("Skill").gameObject.AddComponent<HireSkill>();
        s.rangeSpeed = 1;
        // Melee uses an attack effect. Ranged companions fire trap type 4 and healers trap type 5,
        // which TrapNames prints as "shot" and "heal".
        if (attackType == 1) s.attackFX = Effect("HireAttackFX", true);
        if (attackType == 2) s.rangeSkill = Trap(4, 0.5f);
        if (attackType == 3) s.rangeSkill = Trap(5, 0.5f);
        return c;
    }

    static void BuildHud(PlayerInfo info, PlayerController player, PlayerSkill skill, HireController leader,
        SoundController sound, TimeController time, AdController ads)
    {
        // One HUD canvas holds the status texts, fills and buttons. The other canvases below are
        // created at the root, each with its own Canvas.
        Transform hud = Obj("HUD").transform;
        hud.gameObject.AddComponent<Canvas>();
        info.enFont = new Font("EN");
        info.cnFont = new Font("CN");
        info.logoObject = Obj("Logo", hud);
        info.logoObject.AddComponent<Animator>();
        info.hpTextObject = TextObj("Text_HP", hud, "");
        info.mpTextObject = TextObj("Text_MP", hud, "");
        info.healthFillObject = ImageObj("Fill_Health", hud);
        info.manaFillObject = ImageObj("Fill_Mana", hud);
        info.dpsTextObject = TextObj("Text_DPS", hud, "");
        info.statTextObject = TextObj("Text_StatPoint", hud, "");
        info.statFillObject = ImageObj("Fill_Stat", hud);
        info.hireTextObject = TextObj("Text_Hire", hud, "");
        info.hireFillObject = ImageObj("Fill_Hire", hud);
        info.hireFillObject.GetComponent<Image>().fillAmount = 0; // no hire cooldown at start

        info.skillUI01 = Btn("skillUI01", hud, skill.SetSkill01);
        info.skillUI02 = Btn("skillUI02", hud, skill.SetSkill02);
        info.skillUI03 = Btn("skillUI03", hud, skill.SetSkill03);
        info.trapUI01 = Btn("trapUI01", hud, skill.DropTrap01);
        info.trapUI02 = Btn("trapUI02", hud, skill.DropTrap02);
        info.trapUI03 = Btn("trapUI03", hud, skill.DropTrap03);
        // Program.Screen finds these Image children by exactly these names, so renaming them
        // breaks the printed trap fills.
        ImageObj("Image_Trap_Force", info.trapUI01.transform);
        ImageObj("Image_Trap_Blade", info.trapUI02.transform);
        ImageObj("Image_Trap_Nova", info.trapUI03.transform);
        // Each stat button also shows its value in a child text, starting at "0".
        info.statUI01 = StatBtn("statUI01", hud, "Damage", () => player.GainDamage(true), skill);
        info.statUI02 = StatBtn("statUI02", hud, "Speed", () => player.GainSpeed(true), skill);
        info.statUI03 = StatBtn("statUI03", hud, "Range", () => player.GainRange(true), skill);
        info.statUI04 = StatBtn("statUI04", hud, "Vitality", () => player.GainVitality(true), skill);
        info.statUI05 = StatBtn("statUI05", hud, "Hire Mastery", () => player.GainHireMastery(true), skill);
        info.statUI06 = StatBtn("statUI06", hud, "Trap Mastery", () => player.GainTrapMastery(true), skill);
        info.hireUI01 = Btn("hireUI01", hud, leader.Hire01);
        info.hireUI02 = Btn("hireUI02", hud, leader.Hire02);
        info.hireUI03 = Btn("hireUI03", hud, leader.Hire03);
        info.hireTextObject01 = TextObj("Text_Hire01", info.hireUI01.transform, "");
        info.hireTextObject02 = TextObj("Text_Hire02", info.hireUI02.transform, "");
        info.hireTextObject03 = TextObj("Text_Hire03", info.hireUI03.transform, "");
        // The audio button itself serves as SoundController's audioTextObject.
        sound.audioTextObject = Btn("audio", hud, sound.ToggleAudio);
        // The lambda reads info.watchAdObject when clicked, not when built, so it still works even
        // though that canvas is created further down.
        info.extraPoint = Btn("extraPoint", hud, () => info.watchAdObject.GetComponent<Canvas>().enabled = true);
        info.extraPoint.SetActive(false); // shown by a cleared level
        // The menu button opens the menu canvas and pauses time. resume undoes both steps.
        Btn("menu", hud, () => { info.menuObject.GetComponent<Canvas>().enabled = true; time.Pause(true); }, "Menu");

        // Whether each of these canvases is enabled decides both what Program.Screen lists and
        // whether Scene.Shown lets their buttons be clicked.
        info.messageObject = CanvasObj("Canvas_Message");
        info.messageTextObject = TextObj("Text_Message", info.messageObject.transform, "");
        info.levelObject = CanvasObj("Canvas_Level");
        info.levelTextObject = TextObj("Text_Level", info.levelObject.transform, "");
        info.instructionObject = CanvasObj("Canvas_Instruction");
        info.instructionTextObject = TextObj("Text_Instruction", info.instructionObject.transform, "");
        info.arrowGroup = new GameObject("Arrow_Group", typeof(RectTransform));
        info.arrowGroup.transform.SetParent(info.instructionObject.transform);
        info.arrowSingle = new GameObject("Arrow_Single", typeof(RectTransform));
        info.arrowSingle.transform.SetParent(info.instructionObject.transform);
        info.reviveObject = CanvasObj("Canvas_Revive");
        info.reviveFillObject = ImageObj("Fill_Revive", info.reviveObject.transform);
        // Ad mode 2 asks AdController for a revive.
        Btn("adRevive", info.reviveObject.transform, () => ads.ShowAd(2));
        // The leader revive runs the revive at once and hides its own canvas.
        Btn("leaderRevive", info.reviveObject.transform, () =>
        {
            player.ApplyRevive(true);
            info.reviveObject.GetComponent<Canvas>().enabled = false;
        }, "Revive");
        info.statObject = CanvasObj("Canvas_Stat");
        info.menuObject = CanvasObj("Canvas_Menu");
        // Texts made with translated set get a TextHelper. Their initial text, such as "Paused",
        // serves as the key.
        TextObj("Text_Paused", info.menuObject.transform, "Paused", true);
        Btn("resume", info.menuObject.transform, () => { info.menuObject.GetComponent<Canvas>().enabled = false; time.Pause(false); }, "Resume");
        // Restart also unpauses: the time scale outlives the scene load.
        UnityAction restart = () => { time.Pause(false); time.Play(); };
        Btn("restart", info.menuObject.transform, restart, "Restart");
        Btn("quit", info.menuObject.transform, time.Quit, "Quit");
        info.endGameObject = CanvasObj("Canvas_EndGame");
        TextObj("Text_End", info.endGameObject.transform, "The End", true);
        // A second button named "restart". Scene.Button picks whichever of the two is on screen.
        Btn("restart", info.endGameObject.transform, restart, "Restart");
        info.introductionObject = CanvasObj("Canvas_Introduction");
        TextObj("Text_Introduction", info.introductionObject.transform, "Introduction", true);
        // Start hides the introduction and resumes time.
        Btn("start", info.introductionObject.transform, () =>
        {
            info.introductionObject.GetComponent<Canvas>().enabled = false;
            time.Pause(false);
        }, "Start");
        info.watchAdObject = CanvasObj("Canvas_WatchAd");
        Btn("adBuff", info.watchAdObject.transform, () => ads.ShowAd(1), "Watch Ad");
        info.donateObject = CanvasObj("Canvas_Donate");
    }

    static void BuildWorld()
    {
        // Levels are spaced 12 apart along z, starting at 15: level n sits at 15 + (n - 1) * 12,
        // so level 36 is at 435.
        for (int n = 1; n <= 36; n++)
        {
            // Cycles through enemy lists 1-12. For example, level 13 uses list 1 and level 24 uses
            // list 12.
            int list = (n - 1) % 12 + 1;
            bool single = list % 4 == 3 || list % 4 == 0; // lists 03, 04, 07, 08, 11, 12 hold one enemy
            // A single-enemy list spawns 1 and the others spawn 3. Odd levels get 3 rounds and
            // even levels 2. The multiplier climbs by 0.1 per level, so level 36 gets 4.5.
            Level("Level" + n.ToString("00"), n, new Vector3(0, 0, 15 + (n - 1) * 12),
                new[] { list }, new[] { single ? 1 : 3 }, 2 + n % 2, 1 + (n - 1) * 0.1f);
        }
        // The hidden level, id 100, sits past the gate. It spawns one boss (list 4) and three of
        // list 1 over 3 rounds at multiplier 3, and it starts inactive.
        GameObject hidden = Level("HiddenLevel", 100, new Vector3(0, 0, 475), new[] { 4, 1 }, new[] { 1, 3 }, 3, 3);
        hidden.SetActive(false);

        // The gate sits between the last level and the hidden level and starts inactive. The
        // GateZone trigger, 7 units before it, is given the gate as its disableObject.
        Gate = Obj("Gate", null, new Vector3(0, 0, 462));
        GateController gate = Gate.AddComponent<GateController>();
        gate.player = Hero;
        gate.level = hidden;
        gate.fx = Obj("GateFX", Gate.transform);
        gate.fx.AddComponent<ParticleSystem>();
        gate.enableText = Obj("GateOpen", Gate.transform);
        gate.disableText = Obj("GateClosed", Gate.transform);
        Gate.SetActive(false);
        GameObject gateZone = Obj("GateZone", null, new Vector3(0, 0, 455));
        Sphere(gateZone, 4, true, Vector3.zero);
        gateZone.AddComponent<ObjectProximity>().disableObject = Gate;

        // Program prints the roof as shown or hidden from its MeshRenderer's enabled state. The
        // ObjectProximity settings give the camera distance and height.
        Roof = Obj("Roof", null, new Vector3(-8, 0, 6));
        Sphere(Roof, 3, true, Vector3.zero);
        Roof.AddComponent<MeshRenderer>();
        ObjectProximity roof = Roof.AddComponent<ObjectProximity>();
        roof.hideObject = true;
        roof.moveCamera = true;
        roof.targetCamDis = 6;
        roof.targetCamHgt = 9;

        Walker = Obj("Walker", null, new Vector3(6, 0, -4));
        Agent(Walker, 2);
        Clips(Walker, "run");
        // Makes "run" the default clip of the walker's Animation.
        Walker.GetComponent<Animation>().clip = Walker.GetComponent<Animation>()["run"].clip;
        EventController walker = Walker.AddComponent<EventController>();
        walker.speed = 1;
        walker.waypoint = Obj("Waypoint", null, new Vector3(6, 0, 20));
    }

    /// <summary>
    /// Registers the zone under its id. A repeated id replaces the earlier entry.
    /// </summary>
    static GameObject Level(string name, int id, Vector3 at, int[] lists, int[] amounts, int rounds, float multiplier)
    {
        GameObject go = Obj(name, null, at);
        Sphere(go, 4, true, Vector3.zero);
        EnemySpawner s = go.AddComponent<EnemySpawner>();
        s.spawnerID = id;
        s.spawnList = lists;
        s.spawnAmount = amounts;
        s.rounds = rounds;
        s.levelMultiplier = multiplier;
        levels[id] = go;
        return go;
    }

    // A character: body collider, agent, clips, and the children "Skill" (trigger) and "Label" (health bar).
    static GameObject Character(string name, Vector3 at, string tag, int layer, float speed, bool combos)
    {
        GameObject go = Obj(name, null, at, tag, layer);
        // A solid body sphere of radius 0.5, centred at 0.5 up.
        Sphere(go, 0.5f, false, new Vector3(0, 0.5f, 0));
        Agent(go, speed);
        // The clip prefixes follow Clips: "-" plays once and "=" holds the last frame. Only the
        // hero's call adds the combo clips.
        Clips(go, "ready", "run", "-attack 01", "-attack 02", "-attack 03", "-hurt", "=die");
        if (combos) Clips(go, "-combo 01", "-combo 02", "-combo 03");
        // Only a Player-tagged character gets its AnimController here. Companions and enemies get
        // theirs from Hire and BuildPool.
        if (tag == "Player") go.AddComponent<AnimController>().character = 1;
        // The Skill trigger has radius 1 and sits 0.5 ahead of the body.
        Sphere(Obj("Skill", go.transform), 1, true, new Vector3(0, 0, 0.5f));
        Label(go);
        return go;
    }

    // Agents stop a little short of where they are sent, inside every attack reach.
    static void Agent(GameObject go, float speed)
    {
        UnityEngine.NavMeshAgent agent = go.AddComponent<UnityEngine.NavMeshAgent>();
        agent.speed = speed;
        agent.stoppingDistance = 0.8f;
    }

    static void Label(GameObject target)
    {
        // The Label floats 2.2 above its target. Its HealthBar scales the Bar child, which Program
        // reads as the bar value.
        GameObject label = Obj("Label", target.transform, new Vector3(0, 2.2f, 0));
        HealthBar bar = label.AddComponent<HealthBar>();
        bar.healthObject = Obj("Bar", label.transform);
        bar.damageObject = damageNumber;
        bar.target = target;
    }

    // Clip names: plain loops, "-" plays once, "=" clamps at the end.
    static void Clips(GameObject go, params string[] names)
    {
        // Reuses an existing Animation, so a second call, as for the combos, adds clips to the
        // same component.
        Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string n in names)
        {
            // For example, "-attack 01" becomes clip "attack 01" with Once and length 0.6, "=die"
            // becomes "die" with ClampForever and length 0.6, and "run" loops with length 1.
            WrapMode mode = n[0] == '-' ? WrapMode.Once : n[0] == '=' ? WrapMode.ClampForever : WrapMode.Loop;
            string name = n.TrimStart('-', '=');
            AnimationClip clip = new AnimationClip { name = name, wrapMode = mode, length = mode == WrapMode.Loop ? 1f : 0.6f };
            anim.AddClip(clip, name);
        }
    }

    static GameObject Pickup(string name, int type, float amount)
    {
        GameObject go = Obj(name);
        Sphere(go, 0.5f, true, Vector3.zero);
        ItemPropertise item = go.AddComponent<ItemPropertise>();
        item.type = type;
        item.amount = amount;
        return Prefab(go);
    }

    // A particle effect prefab; one that hides itself after its duration carries SkillEffect.
    static GameObject Effect(string name, bool selfHiding)
    {
        GameObject go = Obj(name);
        go.AddComponent<ParticleSystem>();
        if (selfHiding)
        {
            SkillEffect fx = go.AddComponent<SkillEffect>();
            // Self-hiding effects use a fixed duration of 0.5 s.
            fx.overideTime = true;
            fx.duration = 0.5f;
        }
        return Prefab(go);
    }

    static GameObject Trap(int type, float radius)
    {
        // Names run Trap01 to Trap07, after the type number.
        GameObject go = Obj("Trap" + type.ToString("00"));
        Sphere(go, radius, true, Vector3.zero);
        go.AddComponent<AutoSkill>().trapType = type;
        return Prefab(go);
    }

    static AudioClip Sound(string name)
    {
        return new AudioClip { name = name, length = 0.5f };
    }

    static GameObject Btn(string name, Transform parent, UnityAction action, string key = null)
    {
        // A button is an Image object with a Button component. Its optional label is a translated
        // text child named "Label".
        GameObject go = ImageObj(name, parent);
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(action);
        if (key != null) TextObj("Label", go.transform, key, true);
        // Keeps every button under its name, in creation order, for Scene.Button.
        if (!buttons.TryGetValue(name, out var list)) buttons[name] = list = new List<Button>();
        list.Add(b);
        return go;
    }

    static GameObject StatBtn(string name, Transform parent, string stat, UnityAction gain, PlayerSkill skill)
    {
        // Every stat click runs the stat gain first, then skill.FirstStat.
        GameObject go = Btn(name, parent, () => { gain(); skill.FirstStat(); }, stat);
        TextObj("Text_Stat_" + stat, go.transform, "0");
        return go;
    }

    static GameObject TextObj(string name, Transform parent, string text, bool translated = false)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Text>().text = text;
        if (translated) go.AddComponent<TextHelper>();
        return go;
    }

    static GameObject ImageObj(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        // A new image starts with a full fill, 1.
        go.AddComponent<Image>().fillAmount = 1;
        return go;
    }

    static GameObject CanvasObj(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<Canvas>();
        return go;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger, Vector3 center)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        c.center = center;
        return c;
    }

    static GameObject Obj(string name, Transform parent = null, Vector3 at = default, string tag = null, int layer = 0)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        if (parent != null) go.transform.SetParent(parent);
        // The position is set after parenting, so at is relative to the parent.
        go.transform.localPosition = at;
        return go;
    }

    static GameObject Prefab(GameObject root)
    {
        // Hands the object to Host as a prefab and returns it.
        Host.Prefab(root);
        return root;
    }
}
