// The host's part of the game: loads the scene, feeds the commands of standard input as the
// player's input, runs the frames and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every reply from Run and every screen dump is written here. It is the console by default,
    /// and a caller can swap in another writer to capture the text.
    /// </summary>
    public static TextWriter Output = Console.Out;
    /// <summary>
    /// Guards Host.AddScene so that a second call to Start registers Scene.Build only once.
    /// LoadScene(0) still runs on every call.
    /// </summary>
    static bool sceneAdded;
    /// <summary>
    /// The last pointer position given by hold or tap. release takes no coordinates, so it lifts
    /// the pointer at this stored point.
    /// </summary>
    static float pointerX, pointerY;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Indexed by ItemPropertise.type, which Scene.BuildPool sets to 1-4. Index 0 names no kind.
    /// </summary>
    static readonly string[] PickupNames = { "", "heal", "regen", "stat", "hire" };
    /// <summary>
    /// Indexed by AutoSkill.trapType, which Scene.Trap sets to 1-7.
    /// </summary>
    static readonly string[] TrapNames = { "", "force", "blade", "nova", "shot", "heal", "poison", "spit" };

    public static int Main(string[] args)
    {
        // With no argument, the save file is save.txt in the working directory.
        Start(args.Length > 0 ? args[0] : "save.txt");
        string line;
        while (!Host.quit && (line = Console.In.ReadLine()) != null) Run(line);
        return 0;
    }

    // Restores the save file, loads the scene and shows its first frames, as the game's start does.
    public static void Start(string savePath)
    {
        // Makes any culture-dependent formatting or parsing in the game code behave the same on
        // every machine, with '.' as the decimal mark.
        CultureInfo.CurrentCulture = Inv;
        // Prefs are restored before the scene loads, so the components' Start methods already see
        // the saved values.
        PlayerPrefs.Load(savePath);
        if (!sceneAdded) Host.AddScene(Scene.Build);
        sceneAdded = true;
        Host.LoadScene(0);
        // The first two frames, before any input: Start runs, and the save is handed on a frame
        // later (PlayerStats.Start), which shows the introduction to a new player.
        Host.Frame();
        Host.Frame();
    }

    // Runs one command line; what it prints goes to Output.
    public static void Run(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps. For
        // example, "  tap  1 2 " gives ["tap", "1", "2"].
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are comments in the command stream.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        float a = 0, b = 0;
        // True only if the second word parses as a float and, when there is a third word, that one
        // parses too. For example, "hold 3 x" gives false, so it falls to the default case. "wait
        // 2 3" gives true, but it has three words, so wait's guard still rejects it.
        bool numbers = w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, Inv, out a)
            && (w.Length < 3 || float.TryParse(w[2], NumberStyles.Float, Inv, out b));
        switch (w[0])
        {
            // Advances game time by a seconds.
            case "wait" when numbers && w.Length == 2:
                Host.Run(a);
                break;
            case "hold" when numbers && w.Length == 3:
                // The assignments store the position for a later release.
                Host.Pointer(true, pointerX = a, pointerY = b);
                break;
            case "release" when w.Length == 1:
                Host.Pointer(false, pointerX, pointerY);
                break;
            // Presses, runs one frame so the game sees the press, then releases at the same point.
            case "tap" when numbers && w.Length == 3:
                Host.Pointer(true, pointerX = a, pointerY = b);
                Host.Frame();
                Host.Pointer(false, a, b);
                break;
            // Reports a missing or hidden button instead of invoking it, so only what a player
            // could reach on screen gets clicked. Scene.Button already prefers a shown button
            // among those that share the name.
            case "click" when w.Length == 2:
                Button button = Scene.Button(w[1]);
                if (button == null) Output.WriteLine("no button " + w[1]);
                else if (!Scene.Shown(button)) Output.WriteLine("button " + w[1] + " is not shown");
                else button.onClick.Invoke();
                break;
            case "show" when w.Length == 1:
                Output.Write(Screen());
                break;
            // Unknown words and known commands with the wrong number of arguments both end here.
            default:
                Output.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    // The screen as text: HUD, open canvases, then what is in the world.
    public static string Screen()
    {
        StringBuilder o = new StringBuilder();
        PlayerInfo info = Scene.Hero.GetComponent<PlayerInfo>();
        // Game time is shown with one decimal. A time scale of exactly 0 counts as paused.
        o.AppendLine("time: " + Time.time.ToString("0.0", Inv) + (Time.timeScale == 0 ? " paused" : " running"));
        o.AppendLine("hud: HP " + Txt(info.hpTextObject) + " MP " + Txt(info.mpTextObject) + " points " + Txt(info.statTextObject)
            + " hire " + Txt(info.hireTextObject) + " [" + Txt(info.hireTextObject01) + " " + Txt(info.hireTextObject02) + " "
            + Txt(info.hireTextObject03) + "] " + Txt(info.dpsTextObject));
        // Each stat value is the child text that Scene.StatBtn names "Text_Stat_" plus the stat.
        o.AppendLine("stats: damage " + Txt(info.statUI01, "Text_Stat_Damage") + " speed " + Txt(info.statUI02, "Text_Stat_Speed")
            + " range " + Txt(info.statUI03, "Text_Stat_Range") + " vitality " + Txt(info.statUI04, "Text_Stat_Vitality")
            + " hire " + Txt(info.statUI05, "Text_Stat_Hire Mastery") + " trap " + Txt(info.statUI06, "Text_Stat_Trap Mastery"));
        // The three trap fills are Image children of the trap buttons, found by the names that
        // Scene.BuildHud gives them.
        o.AppendLine("fills: health " + Fill(info.healthFillObject) + " mana " + Fill(info.manaFillObject) + " hire "
            + Fill(info.hireFillObject) + " revive " + Fill(info.reviveFillObject) + " stat " + Fill(info.statFillObject) + " traps "
            + Fill(info.trapUI01.transform.Find("Image_Trap_Force").gameObject) + " "
            + Fill(info.trapUI02.transform.Find("Image_Trap_Blade").gameObject) + " "
            + Fill(info.trapUI03.transform.Find("Image_Trap_Nova").gameObject));
        o.AppendLine("audio: " + (Scene.MainCamera.GetComponent<AudioSource>().mute ? "muted" : "on"));
        // A fixed order keeps the output stable. A canvas prints only when its Canvas component is
        // enabled, and with no visible texts it prints just its name.
        var canvases = new (string, GameObject)[] {
            ("message", info.messageObject), ("level", info.levelObject), ("instruction", info.instructionObject),
            ("revive", info.reviveObject), ("menu", info.menuObject), ("end-game", info.endGameObject),
            ("introduction", info.introductionObject), ("watch-ad", info.watchAdObject) };
        foreach (var (name, go) in canvases)
        {
            if (!go.GetComponent<Canvas>().enabled) continue;
            List<string> texts = new List<string>();
            Texts(go.transform, texts);
            o.AppendLine(name + (texts.Count > 0 ? ": " + string.Join(" | ", texts) : ""));
        }

        // World objects in the order hero, leader, hires, pet, enemies, pickups, traps, levels, gate, roof, walker.
        var groups = new List<string>[11];
        for (int i = 0; i < groups.Length; i++) groups[i] = new List<string>();
        foreach (GameObject go in Host.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            // Spawned copies print under their prefab's name, so "spawnObject01(Clone)" becomes
            // "spawnObject01".
            string name = go.name.Replace("(Clone)", "");
            // The order of these checks matters. The leader also carries a HireController, so its
            // identity test must come before the hire test. Objects that match no branch, such as
            // the camera and UI, are left out.
            if (go == Scene.Hero) groups[0].Add(Body("hero", go));
            else if (go == Scene.Leader) groups[1].Add(Body("leader", go));
            else if (go.GetComponent<HireController>() != null) groups[2].Add(Body("hire " + name, go));
            else if (go == Scene.Pet) groups[3].Add(Body("pet", go));
            else if (go.GetComponent<EnemyController>() != null) groups[4].Add(Body("enemy " + name, go));
            else if (go.GetComponent<ItemPropertise>() is ItemPropertise item)
                groups[5].Add("pickup " + PickupNames[item.type] + ": " + go.transform.position);
            else if (go.GetComponent<AutoSkill>() is AutoSkill trap)
                groups[6].Add("trap " + TrapNames[trap.trapType] + ": " + go.transform.position);
            else if (go.GetComponent<EnemySpawner>() is EnemySpawner level)
                groups[7].Add("level " + level.spawnerID + ": " + go.transform.position + " round " + level.round + "/" + level.rounds);
            else if (go == Scene.Gate)
                groups[8].Add("gate: " + go.transform.position + (go.GetComponent<GateController>().awaken ? " open" : " closed"));
            else if (go == Scene.Roof)
                groups[9].Add("roof: " + go.transform.position + (go.GetComponent<MeshRenderer>().enabled ? " shown" : " hidden"));
            else if (go == Scene.Walker) groups[10].Add("walker: " + go.transform.position);
        }
        // Prints the groups in index order, and within each group in the order the objects were
        // met.
        foreach (var g in groups) foreach (string l in g) o.AppendLine(l);
        return o.ToString();
    }

    // "name: position bar fill", then "dead" and any damage numbers showing above it.
    static string Body(string what, GameObject go)
    {
        string s = what + ": " + go.transform.position;
        Transform label = go.transform.Find("Label");
        HealthBar bar = label != null ? label.GetComponent<HealthBar>() : null;
        // The bar is the x scale of the health object with up to two decimals: 0.5 prints "0.5"
        // and 1 prints "1".
        if (bar != null) s += " bar " + bar.healthObject.transform.localScale.x.ToString("0.##", Inv);
        if (go.CompareTag("Dead")) s += " dead";
        if (label != null)
            for (int i = 0; i < label.childCount; i++)
            {
                GameObject n = label.GetChild(i).gameObject;
                // Damage numbers are active children of the Label that carry DamageInfo. Each one
                // adds " dmg" and its text.
                if (n.activeSelf && n.GetComponent<DamageInfo>() != null) s += " dmg " + n.GetComponent<Text>().text;
            }
        return s;
    }

    /// <summary>
    /// Walks depth-first in hierarchy order. It skips whole inactive subtrees and collects every
    /// non-empty Text.
    /// </summary>
    static void Texts(Transform t, List<string> into)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text)) into.Add(text.text);
        for (int i = 0; i < t.childCount; i++) Texts(t.GetChild(i), into);
    }

    static string Txt(GameObject go) => go.GetComponent<Text>().text;
    static string Txt(GameObject button, string child) => Txt(button.transform.Find(child).gameObject);
    /// <summary>
    /// Fill amount with up to two decimals, e.g. 0.25 prints "0.25" and 1 prints "1".
    /// </summary>
    static string Fill(GameObject go) => go.GetComponent<Image>().fillAmount.ToString("0.##", Inv);
}
