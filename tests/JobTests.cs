/*
 * Plays the game through the test host and checks what it shows. Each test starts a game, some
 * with key=value pairs that the first test shows being restored as saved settings. It then drives
 * the game with Run commands such as wait, click, hold, tap and show, and checks the text screen
 * that show returns, the saved values and component fields. The helpers near the top take inactive
 * objects out of the item pooler's lists to place enemies and pickups, move agents with Warp, and
 * read animation and audio state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    /// <summary>
    /// These properties look the objects up again on each read, so after the restart at the pause
    /// test they follow the new scene's objects.
    /// </summary>
    static ItemPooler Pool { get { return Of<ItemPooler>(Scene.Pool); } }
    static PlayerInfo Info { get { return Of<PlayerInfo>(Scene.Hero); } }

    /// <summary>
    /// Takes the first inactive object of the pool; First throws if every object of the list is
    /// already active. The position is set before SetActive, so whatever the object does on turning
    /// active sees the new spot.
    /// </summary>
    static GameObject Show(UnityScript.Lang.Array pool, Vector3 at)
    {
        GameObject go = pool.Cast<GameObject>().First(g => !g.activeSelf);
        go.transform.position = at;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Life is set after activation and replaces whatever value the enemy had; tests use 100000 for
    /// an enemy that should survive the whole test.
    /// </summary>
    static EnemyController Enemy(Vector3 at, float life)
    {
        EnemyController e = Of<EnemyController>(Show(Pool.spawnList01, at));
        e.life = life;
        return e;
    }

    static void Warp(GameObject go, Vector3 at) { Of<NavMeshAgent>(go).Warp(at); }

    static bool Playing(GameObject go, string clip) { return Of<Animation>(go).IsPlaying(clip); }

    /// <summary>
    /// Matches by name prefix, so any clip whose name starts with the given text counts, and a clip
    /// played at any earlier time in the test still counts.
    /// </summary>
    static bool Played(string clip) { return Of<AudioSource>(Scene.MainCamera).played.Exists(c => c.name.StartsWith(clip)); }

    /// <summary>
    /// Gives the first screen line starting with the prefix, or null when there is none; the revive
    /// check relies on that null.
    /// </summary>
    static string Line(string screen, string start) { return screen.Split('\n').FirstOrDefault(l => l.StartsWith(start)); }

    [Fact]
    public void Start_restores_a_saved_progress_and_stats()
    {
        // HP 232/232 only matches if the saved vitality was applied, and the muted audio line only
        // matches if audioMode was.
        Start("progress=3 statPoint=2 vitalityStat=2 damageStat=1 audioMode=1");
        string screen = Run("wait 0.5", "show");
        Assert.Contains("HP 232/232", screen);
        Assert.Contains("points 2", screen);
        Assert.Contains("stats: damage 1 speed 0 range 0 vitality 2 hire 0 trap 0", screen);
        Assert.Contains("audio: muted", screen);
        Assert.Contains(" running", screen);
        Assert.DoesNotContain("introduction", screen);

        // Without settings the introduction is shown and the clock is paused: the time line read
        // before and after a one-second wait must be the same text.
        Start();
        screen = Run("show");
        Assert.Contains("introduction: " + "The dead walk.", screen);
        string time = Line(screen, "time:");
        Assert.EndsWith("paused", time);
        Assert.Equal(time, Line(Run("wait 1", "show"), "time:"));
        screen = Run("click start", "wait 0.5", "show");
        Assert.Contains(" running", screen);
        Assert.DoesNotContain("introduction", screen);
    }

    [Fact]
    public void Move_holding_the_pointer_steers_the_hero()
    {
        Start("progress=1");
        // Holding low in the middle of the screen walks the hero forward along +z with x near 0;
        // holding far right then moves it along +x with z nearly unchanged.
        Run("hold 640 600", "wait 1");
        Vector3 p = Scene.Hero.transform.position;
        Assert.True(p.z > 3 && Math.Abs(p.x) < 0.3f, p.ToString());
        Run("hold 1200 360", "wait 0.5", "release");
        Vector3 q = Scene.Hero.transform.position;
        Assert.True(q.x > p.x + 1 && Math.Abs(q.z - p.z) < 0.5f, q.ToString());
        // After release the position must not change at all, so the hero stops with no drift.
        Run("wait 0.5");
        Assert.Equal(q, Scene.Hero.transform.position);
    }

    [Fact]
    public void Fight_the_hero_kills_an_enemy_in_reach()
    {
        Start("progress=1", 3);
        // At 1.5 units ahead the enemy is within reach without the hero moving; after it dies, two
        // more seconds are enough for the pooled enemy to be turned inactive.
        EnemyController e = Enemy(new Vector3(0, 0, 1.5f), 10);
        Run("wait 2");
        Assert.True(e.CompareTag("Dead"));
        Assert.True(Played("attackSword"));
        Run("wait 2");
        Assert.False(e.gameObject.activeSelf);

        e = Enemy(new Vector3(0, 0, 7), 10);
        // With agent speed 0 the enemy at z = 7 can never come closer, so it stays alive and the
        // hero stays at the origin until the tap sends it past z = 4 to strike.
        Of<NavMeshAgent>(e.gameObject).speed = 0;
        Run("wait 1");
        Assert.False(e.CompareTag("Dead"));
        Assert.Equal(Vector3.zero, Scene.Hero.transform.position);
        Run("tap 640 490", "wait 3");
        Assert.True(Scene.Hero.transform.position.z > 4);
        Assert.True(e.CompareTag("Dead"));
    }

    [Fact]
    public void Skills_cost_mana_per_strike_and_switch_off_without_mana()
    {
        Start("progress=1", 2);
        // An enemy with 100000 life keeps the hero striking for the whole test without dying.
        Enemy(new Vector3(0, 0, 1.2f), 100000);
        Run("wait 1");
        Assert.Equal(100, Hero.mana);
        Run("click skillUI01", "wait 1");
        Assert.Equal(2, Hero.manaCost);
        // With a cost of 2, mana under 97 needs at least two strikes, for example 100 to 98 to 96.
        Assert.True(Hero.mana < 97, Hero.mana.ToString());
        // One point of mana is below the cost of 2, so the skill switches itself off, the cost
        // falls to 0 and mana starts to rise again.
        Hero.mana = 1;
        string screen = Run("wait 0.5", "show");
        Assert.Contains("message: Not enough Mana!", screen);
        Assert.Equal(0, Hero.manaCost);
        float mana = Hero.mana;
        Run("wait 1");
        Assert.True(Hero.mana > mana);

        // A stat raised while a skill is on: switching it off takes back what it gave.
        Hero.statPoint = 1;
        // Skill on, then a stat point spent, then skill off; the DPS text must then equal the
        // formula from the current multiplier, distance and speed, so nothing the skill added is
        // left over.
        Run("click skillUI01", "click statUI02", "click skillUI01");
        Assert.Equal("DPS: " + (20 * Hero.damageMultiplier * (Hero.attackDistance / 2) / (Hero.attackSpeed * 0.3f)).ToString("f1"),
            Of<Text>(Info.dpsTextObject).text);
    }

    [Fact]
    public void Traps_an_unlocked_trap_damages_enemies_then_cools_down()
    {
        // The 4 after the settings is passed to every Start here along with other values; its
        // meaning lies in the test base.
        Start("progress=1 rangeStat=2 trapStat=4", 4);
        Run("wait 0.5", "click trapUI01");
        string screen = Run("show");
        Assert.Contains("trap force", screen);
        EnemyController e = Enemy(new Vector3(0, 0, 3), 100);
        Run("wait 0.3");
        // At least 60 of the enemy's 100 life must go within 0.3 seconds of it appearing at z = 3.
        Assert.True(e.life <= 40, e.life.ToString());
        screen = Run("wait 2", "click trapUI01", "show");
        Assert.DoesNotContain("trap force", screen);
        // The pattern takes any second decimal after 0.9, so small timing differences between runs
        // still match.
        Assert.Matches(@"traps 0\.9\d 1 1", screen);
        // After 35 more seconds the trap can be switched on again, so its cooldown ends within
        // that wait.
        screen = Run("wait 35", "click trapUI01", "show");
        Assert.Contains("trap force", screen);
    }

    [Fact]
    public void Stats_a_pickup_gives_a_point_a_button_spends_it_and_saves()
    {
        Start("progress=1");
        Show(Pool.poolStatObject, Scene.Hero.transform.position);
        string screen = Run("wait 2", "show");
        Assert.Contains("points 1", screen);
        // The point is saved at once on pickup, before any button is clicked.
        Assert.Equal("1", Saved("statPoint"));
        Assert.Contains("instruction: You got a stat point!", screen);
        screen = Run("click statUI01", "wait 1", "show");
        Assert.Contains("points 0", screen);
        Assert.Contains("stats: damage 1 ", screen);
        Assert.DoesNotContain("instruction", screen);
        // Spending the point saves all three keys, the lowered statPoint, the raised damageStat
        // and firstStat.
        Assert.Equal("0", Saved("statPoint"));
        Assert.Equal("1", Saved("damageStat"));
        Assert.Equal("2", Saved("firstStat"));
    }

    [Fact]
    public void Pickups_each_type_does_its_effect()
    {
        Start("progress=1");
        Vector3 at = Scene.Hero.transform.position;
        Hero.life = 20;
        Show(Pool.poolHealObject, at);
        Run("wait 1.2");
        // Each pickup is checked from a known low value: heal raises life by about 100 (20 to
        // 120..126), regen mana by about 50 (10 to 60..63). The ranges leave room for a few points
        // gained over the 1.2 second wait.
        Assert.InRange(Hero.life, 120, 126);
        Hero.mana = 10;
        Show(Pool.poolRegenObject, at);
        Run("wait 1.2");
        Assert.InRange(Hero.mana, 60, 63);
        Hero.life = 20;
        Hero.mana = 10;
        Show(Pool.poolStatObject, at);
        Run("wait 1.2");
        // A stat pickup gives both at once, about 40 life and 20 mana.
        Assert.InRange(Hero.life, 60, 66);
        Assert.InRange(Hero.mana, 30, 33);
        Run("click hireUI01");
        // Hiring sets a 30 second cooldown, which the hire pickup then sets back to 0.
        Assert.Equal(30, Leader.hireCoolDown);
        Show(Pool.poolHireObject, at);
        Run("wait 1.2");
        Assert.Equal(0, Leader.hireCoolDown);
    }

    [Fact]
    public void Enemies_an_enemy_strikes_the_hero()
    {
        Start("progress=1", 5);
        Enemy(new Vector3(0, 0, 1.2f), 100000);
        float low = 200;
        // Life is sampled every 0.1 s for 4 s and the lowest value kept, since life can climb back
        // between strikes; one or more strikes must take 8 to 100 points from 200.
        for (int i = 0; i < 40; i++)
        {
            Run("wait 0.1");
            low = Math.Min(low, Hero.life);
        }
        Assert.InRange(low, 100, 192);

        // A spitter killed in its windup spits nothing.
        Hero.life = 200;
        EnemyController spitter = Of<EnemyController>(Show(Pool.spawnList02, new Vector3(0, 0, -2)));
        // Waits in 0.01 s steps, at most 2 s in all, until the spitter is in its windup, then
        // kills it there.
        for (int i = 0; i < 200 && !spitter.IsAttacking(); i++) Run("wait 0.01");
        Assert.True(spitter.IsAttacking());
        spitter.life = 0;
        Run("wait 1");
        Assert.False(Played("attackBlood"));
    }

    [Fact]
    public void Hires_a_companion_is_hired_fights_and_its_death_lowers_the_counts()
    {
        Start("progress=1", 6);
        string screen = Run("click hireUI02", "wait 0.5", "show");
        // One hire out of one allowed, counted as 0, 1 and 0 for the three hire types.
        Assert.Contains("hire 1/1 [0 1 0]", screen);
        HireController hire = Pool.hireList02.Cast<GameObject>().First(g => g.activeSelf).GetComponent<HireController>();
        Assert.Contains("hire hireObject02:", screen);
        // The enemy is placed 4 units in front of the hire, with enough life to outlast the three
        // second wait.
        Enemy(hire.transform.position + new Vector3(0, 0, 4), 100000);
        Run("wait 3");
        Assert.True(Played("attackGun"));
        hire.life = 0;
        // After the hire's death the counts on screen and Leader.hireNumber must all drop back to
        // 0.
        screen = Run("wait 2.5", "show");
        Assert.Contains("hire 0/1 [0 0 0]", screen);
        Assert.DoesNotContain("hire hireObject02:", screen);
        Assert.Equal(0, Leader.hireNumber);
    }

    [Fact]
    public void Pet_follows_the_hero()
    {
        Start("progress=1");
        // Warping to (10, 0, -10) puts the hero about 14 units from the origin; the pet must close
        // to within 2 units in 5 seconds.
        Warp(Scene.Hero, new Vector3(10, 0, -10));
        Run("wait 5");
        Assert.True(Vector3.Distance(Scene.Pet.transform.position, Scene.Hero.transform.position) < 2);
    }

    [Fact]
    public void Levels_level_1_runs_its_rounds_and_clearing_saves_progress()
    {
        // No progress here, so the start button is needed; 5000 life keeps the hero alive through
        // every round, and z = 11 is where it enters level 1.
        Start("", 7);
        Run("click start");
        Hero.maxLife = Hero.life = 5000;
        Warp(Scene.Hero, new Vector3(0, 0, 11));
        string screen = Run("wait 0.5", "show");
        Assert.Contains("level: Level 1 Round 1", screen);
        Assert.Equal(3, screen.Split('\n').Count(l => l.StartsWith("enemy spawnObject01")));
        // Waits in 0.5 s steps, at most 30 s in all, for as long as currentLevel is set.
        for (int i = 0; i < 60 && Hero.currentLevel; i++) screen = Run("wait 0.5", "show");
        Assert.Contains("level: Level Cleared", screen);
        // The cleared level reports its spot at (0, 0, 15) and all three rounds done, and progress
        // 1 is saved.
        Assert.Contains("level 1: (0.0, 0.0, 15.0) round 3/3", screen);
        Assert.Contains("pickup stat:", screen);
        Assert.True(Scene.Shown(Scene.Button("extraPoint")));
        Assert.Equal("1", Saved("progress"));
    }

    [Fact]
    public void Death_and_revive_at_the_leader_abandons_the_level()
    {
        Start("progress=1", 8);
        Warp(Scene.Hero, new Vector3(0, 0, 11));
        Run("wait 1");
        // Standing at z = 11 for a second makes level 1 the current level.
        Assert.Equal(Scene.Level(1), Hero.currentLevel);
        Hero.life = 0;
        string screen = Run("wait 0.1", "show");
        Assert.Contains("message: You are dead!", screen);
        Assert.Contains("revive: Revive", screen);
        Assert.EndsWith(" dead", Line(screen, "hero:"));
        // Reviving at the leader removes the revive line and every enemy, drops the level and
        // restores full life.
        screen = Run("click leaderRevive", "show");
        Assert.Null(Line(screen, "revive:"));
        Assert.DoesNotContain("enemy ", screen);
        Assert.Null(Hero.currentLevel);
        Assert.Equal(Hero.maxLife, Hero.life);
        // The hero must end 1.5 units from the leader; both values are rounded to 2 decimals
        // before they are compared.
        Assert.Equal(1.5f, Vector3.Distance(Scene.Hero.transform.position, Scene.Leader.transform.position), 2);
    }

    [Fact]
    public void Rewarded_ad_the_coin_grants_a_buff()
    {
        Start("progress=1", 9);
        Info.extraPoint.SetActive(true);
        Assert.Contains("watch-ad: Watch an ad for a blessing", Run("click extraPoint", "show"));
        string screen = Run("click adBuff", "wait 1.2", "show");
        Assert.Contains("message: Blessing: ", screen);
        Assert.Contains(" running", screen);
        Assert.DoesNotContain("watch-ad", screen);
        Assert.False(Info.extraPoint.activeSelf);
        // Exactly one child of the hero whose name starts with Buff is active after the blessing.
        Assert.Single(Enumerable.Range(0, Scene.Hero.transform.childCount).Select(i => Scene.Hero.transform.GetChild(i).gameObject),
            g => g.name.StartsWith("Buff") && g.activeSelf);
    }

    [Fact]
    public void Sound_the_audio_button_mutes_and_the_choice_is_saved()
    {
        Start("progress=1");
        Assert.Contains("audio: on", Run("show"));
        Assert.Contains("audio: muted", Run("click audio", "show"));
        // Each press flips the mode and saves it: 1 while muted, 0 while on.
        Assert.Equal("1", Saved("audioMode"));
        Assert.Contains("audio: on", Run("click audio", "show"));
        Assert.Equal("0", Saved("audioMode"));
    }

    [Fact]
    public void Camera_the_roof_zone_hides_the_roof_and_moves_the_camera()
    {
        Start("progress=1");
        SmoothFollow cam = Of<SmoothFollow>(Scene.MainCamera);
        // At (-8, 0, 6) the hero stands in the roof zone: the camera follows at distance 6 and
        // height 9, then back at the origin at distance 10 and height 5, its y each time equal to
        // the height.
        Warp(Scene.Hero, new Vector3(-8, 0, 6));
        string screen = Run("wait 1.5", "show");
        Assert.Contains("hidden", Line(screen, "roof:"));
        Assert.Equal((6f, 9f), (cam.distance, cam.height));
        Assert.Equal(9, Scene.MainCamera.transform.position.y, 2);
        Warp(Scene.Hero, Vector3.zero);
        screen = Run("wait 1.5", "show");
        Assert.Contains("shown", Line(screen, "roof:"));
        Assert.Equal((10f, 5f), (cam.distance, cam.height));
        Assert.Equal(5, Scene.MainCamera.transform.position.y, 2);
    }

    [Fact]
    public void Texts_the_Chinese_setting_gives_Chinese_texts_and_font()
    {
        string before = Environment.GetEnvironmentVariable("LC_ALL");
        // The locale is set before Start and restored in finally, because environment variables
        // are shared by the whole process and would change the language for the tests after this
        // one.
        Environment.SetEnvironmentVariable("LC_ALL", "zh_CN.UTF-8");
        try
        {
            Start();
            string screen = Run("show");
            Assert.Contains("introduction: 死者复苏。", screen);
            Assert.Contains("| 开始", screen);
            Text start = Scene.Button("start").transform.Find("Label").GetComponent<Text>();
            Assert.Same(Info.cnFont, start.font);
            // Zero life before the start click makes the hero die at once, so the death message
            // shows in Chinese with the Chinese font.
            Hero.life = 0;
            Assert.Contains("message: 你死了！", Run("click start", "wait 0.1", "show"));
            Assert.Same(Info.cnFont, Of<Text>(Info.messageTextObject).font);
        }
        finally { Environment.SetEnvironmentVariable("LC_ALL", before); }
    }

    [Fact]
    public void Pause_resume_restart_and_quit_from_the_menus()
    {
        Start("progress=1");
        string screen = Run("click menu", "show");
        Assert.Contains("menu: Paused | Resume | Restart | Quit", screen);
        string time = Line(screen, "time:");
        Assert.EndsWith("paused", time);
        // While the menu is open the time line stays the same across a one-second wait.
        Assert.Equal(time, Line(Run("wait 1", "show"), "time:"));
        screen = Run("click resume", "wait 1", "show");
        Assert.DoesNotContain("menu", screen);
        Assert.EndsWith("running", Line(screen, "time:"));
        GameObject hero = Scene.Hero;
        screen = Run("click menu", "click restart", "wait 0.1", "show");
        // Restart builds a new hero object and leaves the clock running.
        Assert.NotSame(hero, Scene.Hero);
        Assert.EndsWith("running", Line(screen, "time:"));
        // The quit flag is cleared before and after, so a value left by this or another test
        // cannot make the check pass or leak further.
        Host.quit = false;
        Run("click menu", "click quit");
        Assert.True(Host.quit);
        Host.quit = false;
    }

    [Fact]
    public void Animations_follow_the_state_of_hero_enemy_and_pet()
    {
        Start("progress=1");
        Run("hold 640 600", "wait 0.3");
        Assert.True(Playing(Scene.Hero, "run"));
        Run("release", "wait 0.5");
        Assert.False(Playing(Scene.Hero, "run"));
        EnemyController e = Enemy(new Vector3(0, 0, 12), 100);
        Warp(Scene.Hero, new Vector3(10, 0, -10));
        Run("wait 1");
        Assert.True(Playing(e.gameObject, "run"));
        // The pet's clip is named Run with a capital letter, unlike the lowercase run of hero and
        // enemy.
        Assert.True(Playing(Scene.Pet, "Run"));
        e.life = 0;
        Hero.life = 0;
        // Both the enemy and the hero are set to 0 life; after 5 seconds both play die and the pet
        // has stopped running.
        Run("wait 5");
        Assert.True(Playing(e.gameObject, "die"));
        Assert.True(Playing(Scene.Hero, "die"));
        Assert.False(Playing(Scene.Pet, "Run"));
    }

    [Fact]
    public void Walker_reaches_its_waypoint()
    {
        Start("progress=1");
        // After 6 s the walker is between z = 5 and 10; after 14 s in all it is within 0.81 of (6,
        // 0, 20) and the run clip is still playing.
        Run("wait 6");
        Assert.InRange(Scene.Walker.transform.position.z, 5, 10);
        Run("wait 8");
        Assert.InRange(Vector3.Distance(Scene.Walker.transform.position, new Vector3(6, 0, 20)), 0, 0.81f);
        Assert.True(Playing(Scene.Walker, "run"));
    }

    [Fact]
    public void Effects_hide_after_their_duration()
    {
        Start("progress=1");
        Run("click hireUI01");
        GameObject fx = Pool.poolHireFX.Cast<GameObject>().First(g => g.activeSelf);
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        // The effect is still shown at 0.4 s and hidden by 0.6 s, so its duration falls between
        // the two.
        Run("wait 0.4");
        Assert.True(fx.activeSelf);
        Run("wait 0.2");
        Assert.False(fx.activeSelf);
    }
}
