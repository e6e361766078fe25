/*
 * Checks game rules end to end: each test starts the game from a save string, drives it with
 * command lines through Run, changes component fields directly, and asserts on printed screen
 * text, component state or the save file. Helpers take enemies from the item pool, move bodies
 * with NavMeshAgent warps, and steer Random by searching for a seed before a hit goes through
 * ApplyDamage. Random is global, so Roll has to run right before the hit it shapes. Timed rules
 * are checked with "wait" commands or single Host.Frame steps, so the order and length of waits
 * carry the meaning of each assertion.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Start turns the spaces into newlines, so this becomes three key=value save lines; tests
    /// append more pairs the same way.
    /// </summary>
    const string Returning = "progress=1 firstStat=2 firstSkill=2";
    static readonly Vector3 Far = new Vector3(100, 0, 100);

    static ItemPooler Pool => Of<ItemPooler>(Scene.Pool);

    static void Warp(GameObject go, Vector3 at) => Of<NavMeshAgent>(go).Warp(at);

    /// <summary>
    /// Reuses the pooled enemy at index i, so two calls with the same index give the same object.
    /// Life and curMaxLife are both set so it starts at full health.
    /// </summary>
    static EnemyController Enemy(int i, Vector3 at, float life)
    {
        GameObject go = (GameObject)Pool.spawnList01[i];
        go.transform.position = at;
        go.SetActive(true);
        EnemyController e = Of<EnemyController>(go);
        e.life = e.curMaxLife = life;
        return e;
    }

    // Seeds Random so that the next two rolls both fall between lo and hi.
    static void Roll(float lo, float hi)
    {
        // The loop has no bound and stops only when a seed fits. For example, Roll(0.95f, 1) needs
        // both values above 0.95, roughly one seed in four hundred. Reseeding with the found seed
        // makes the next two draws repeat a and b exactly, and the bounds are strict.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            float a = UnityEngine.Random.value, b = UnityEngine.Random.value;
            if (a > lo && a < hi && b > lo && b < hi) { UnityEngine.Random.InitState(seed); return; }
        }
    }

    // A hit shaped as the game's senders build it: attacker, damage, stun time, stun chance, bleed
    // time, bleed rate, knockback, drop chance; its rolls fall between lo and hi.
    static void Hit(dynamic body, float damage, float lo, float hi, float bleedTime = 0, float bleedRate = 0, float stunChance = 0)
    {
        // The object array follows the field order given above: stun time 1, knockback and drop
        // chance 0.
        Roll(lo, hi);
        body.StartCoroutine(body.ApplyDamage(new object[] { Scene.Hero, damage, 1f, stunChance, bleedTime, bleedRate, 0f, 0f }));
    }

    /// <summary>
    /// The bodies are dynamic so one loop can call life, IsHurt and ApplyDamage on the hero, a
    /// fresh 1000-life enemy and the leader alike.
    /// </summary>
    static dynamic[] Bodies() => new dynamic[] { Hero, Enemy(0, Far, 1000), Leader };

    string Line(Component c)
    {
        string who = c.gameObject == Scene.Hero ? "hero:" : c.gameObject == Scene.Leader ? "leader:" : "enemy ";
        // Takes the first line of "show" output with the body's prefix; for enemies, that is the
        // first enemy listed.
        return Run("show").Split('\n').First(l => l.StartsWith(who));
    }

    static void KillAll()
    {
        // Only sets life to zero; the game handles the deaths and the end of the level on later
        // frames.
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Target")) Of<EnemyController>(e).life = 0;
    }

    void Clear(int level)
    {
        // The 0.1-second wait lets the level register the hero before currentLevel is checked.
        Warp(Scene.Hero, Scene.Level(level).transform.position);
        Run("wait 0.1");
        Assert.Equal(Scene.Level(level), Hero.currentLevel);
        // Capped at 600 steps, which is 60 seconds of game time, so a level that never ends fails
        // the final assertion instead of hanging.
        for (int i = 0; i < 600 && Hero.currentLevel != null; i++)
        {
            KillAll();
            Run("wait 0.1");
        }
        Assert.Null(Hero.currentLevel);
    }

    void Click(string button, int times)
    {
        // A refused or capped click must also print nothing; only output such as a "not shown"
        // notice fails it.
        for (int i = 0; i < times; i++) Assert.Equal("", Run("click " + button));
    }

    [Fact]
    public void HitsLandOnceInTheLastTenthOfASwingAndNotAgainWithinATenthOfASecond()
    {
        Start(Returning);
        dynamic[] bodies = Bodies();
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            // Rolls between 0.1 and 0.45 stay clear of the miss range and of the roll that
            // interrupts, which the next test covers. The first hit must take at least 8 of the 10
            // damage.
            Hit(b, 10, 0.1f, 0.45f);
            Assert.True(life - (float)b.life >= 8);
            life = b.life;
            Hit(b, 10, 0.1f, 0.45f);
            Assert.Equal(life, (float)b.life);
        }
        // 0.07 seconds is still under a tenth of a second since the first hits, so they are still
        // ignored. After 0.08 more, at 0.15 seconds, they land again.
        Run("wait 0.07");
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            Hit(b, 10, 0.1f, 0.45f);
            Assert.Equal(life, (float)b.life);
        }
        Run("wait 0.08");
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            Hit(b, 10, 0.1f, 0.45f);
            Assert.True(life - (float)b.life >= 8);
        }

        // Hero and enemy stand 0.9 apart to fight each other, while the leader gets a second enemy
        // near the origin.
        Warp(Scene.Hero, new Vector3(60, 0, 0));
        EnemyController near = bodies[1];
        Warp(near.gameObject, new Vector3(60, 0, 0.9f));
        EnemyController byLeader = Enemy(1, new Vector3(-2, 0, 0), 1000);
        var fights = new (dynamic striker, Func<float> life)[] { (Hero, () => near.life), (near, () => Hero.life), (Leader, () => byLeader.life) };
        float[] last = fights.Select(f => f.life()).ToArray(), swing = new float[3];
        bool[] attacking = new bool[3];
        int[] hits = new int[3], inWindow = new int[3];
        for (int frame = 0; frame < 240; frame++)
        {
            Host.Frame();
            for (int i = 0; i < 3; i++)
            {
                dynamic s = fights[i].striker;
                // A swing's start is the frame where IsAttacking turns true.
                if (s.IsAttacking() && !attacking[i]) swing[i] = Time.time;
                attacking[i] = s.IsAttacking();
                bool dealing = s.IsDealingDamage();
                // inWindow counts hits within one continuous IsDealingDamage stretch and resets
                // when the stretch ends.
                if (!dealing) inWindow[i] = 0;
                float life = fights[i].life();
                // Any life drop above 1 must come while the striker deals damage, 0.2 to 0.45
                // seconds into its swing, and only once per stretch.
                if (last[i] - life > 1)
                {
                    Assert.True(dealing);
                    Assert.InRange(Time.time - swing[i], 0.2f, 0.45f);
                    Assert.Equal(1, ++inWindow[i]);
                    hits[i]++;
                }
                last[i] = life;
            }
        }
        Assert.All(hits, h => Assert.InRange(h, 3, 20));
    }

    [Fact]
    public void RollsAtTheMissThresholdMissAndInterruptsRaiseAResistThatDecays()
    {
        Start(Returning);
        dynamic[] bodies = Bodies();
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            // Rolls under 0.04 miss: no damage, no hurt state, and a "dmg Miss" line on screen.
            Hit(b, 10, 0, 0.04f);
            Assert.Equal(life, (float)b.life);
            Assert.False(b.IsHurt());
            Assert.Contains("dmg Miss", Line(b));
        }
        // Waiting 0.2 seconds moves past the tenth of a second in which a repeat hit is ignored.
        Run("wait 0.2");
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            // A roll near 1 interrupts.
            Hit(b, 10, 0.95f, 1);
            Assert.True(b.IsHurt());
            Assert.True(life > b.life);
        }
        Run("wait 0.2");
        foreach (dynamic b in bodies)
        {
            float life = b.life;
            // Right after that interrupt, a roll of about 0.73 deals damage but no longer
            // interrupts; after three seconds the same roll interrupts again.
            Hit(b, 10, 0.71f, 0.745f);
            Assert.False(b.IsHurt());
            Assert.True(life > b.life);
        }
        Run("wait 3");
        foreach (dynamic b in bodies)
        {
            Hit(b, 10, 0.71f, 0.745f);
            Assert.True(b.IsHurt());
        }
    }

    [Fact]
    public void ASecondBleedExtendsTheFirstWithoutDoublingIt()
    {
        Start(Returning);
        dynamic[] bodies = Bodies();
        Func<float, float[]> loss = seconds =>
        {
            float[] before = bodies.Select(b => (float)b.life).ToArray();
            Run("wait " + seconds);
            return bodies.Select((b, i) => before[i] - (float)b.life).ToArray();
        };
        // Zero-damage hits with a 2-second bleed at rate 20, so all life loss comes from bleeding.
        foreach (dynamic b in bodies) Hit(b, 0, 0.1f, 0.45f, 2, 20);
        float[] first = loss(1);
        // The second bleed starts at 1 second and would run to 3 seconds. The next second must
        // lose about as much as the first, not twice as much.
        foreach (dynamic b in bodies) Hit(b, 0, 0.1f, 0.45f, 2, 20);
        float[] second = loss(1);
        Run("wait 0.1");
        // The span from 2.1 to 2.9 seconds falls after the first bleed alone would have ended, so
        // losses there come from the extension.
        float[] extended = loss(0.8f);
        Run("wait 0.3");
        // The span from 3.2 to 3.7 seconds comes after both bleeds have ended, so the loss is near
        // zero.
        float[] over = loss(0.5f);
        for (int i = 0; i < bodies.Length; i++)
        {
            Assert.InRange(first[i], 15, 21);
            Assert.InRange(second[i], first[i] * 0.8f, first[i] * 1.25f);
            Assert.True(extended[i] > first[i] * 0.6f);
            Assert.True(over[i] < first[i] * 0.1f);
        }
    }

    [Fact]
    public void AnEnemyResistingAtLeastTheStunChanceIsNeverStunned()
    {
        Start(Returning);
        EnemyController e = Enemy(0, Far, 1000);
        // Stunned means the enemy's StunFX(Clone) child is active.
        Func<bool> stunned = () => e.transform.Find("StunFX(Clone)").gameObject.activeSelf;
        e.stunResist = 0.7f;
        // Rolls near 1 make the stun chance the only factor. A resist equal to the chance blocks
        // the stun, and a resist 0.1 lower lets it through.
        Hit(e, 0, 0.99f, 1, stunChance: 0.7f);
        Assert.False(stunned());
        Run("wait 0.2");
        e.stunResist = 0.6f;
        Hit(e, 0, 0.99f, 1, stunChance: 0.7f);
        Assert.True(stunned());

        // After the skill is clicked, the enemy sits 0.9 in front of the hero for 240 frames. It
        // must lose more than 80 life without ever being stunned.
        Run("wait 1.5", "click skillUI02");
        e.stunResist = 0.7f;
        Warp(e.gameObject, new Vector3(0, 0, 0.9f));
        for (int frame = 0; frame < 240; frame++)
        {
            Host.Frame();
            Assert.False(stunned());
        }
        Assert.True(e.life < 1000 - 5 * 16);
    }

    [Fact]
    public void EachStatStopsAtTwentyLevelsAndEachLevelTakesAPoint()
    {
        Start(Returning + " statPoint=20");
        Run("wait 0.5");
        Text dps = Of<Text>(Of<PlayerInfo>(Scene.Hero).dpsTextObject);
        // The DPS line the test expects, with a single decimal.
        Func<string> expected = () => "DPS: " + (20 * Hero.damageMultiplier * (Hero.attackDistance / 2) / (0.8f * 0.3f)).ToString("f1");
        for (int i = 0; i < 21; i++)
        {
            // Twenty clicks spend the twenty points. The 21st has no point left, and the DPS text
            // must stay positive throughout.
            Run("click statUI02");
            Assert.True(float.Parse(dps.text.Substring(5)) > 0, dps.text);
        }
        Assert.Equal(0.8f, Hero.attackSpeed, 4);
        Assert.Equal(expected(), dps.text);
        // With no points left, the click leaves damageStat at 0.
        Run("click statUI01");
        Assert.Equal(0, Hero.damageStat);

        Hero.statPoint = 106;
        // The speed stat is already at 20, so only the other five stats spend points: 5 × 20 = 100
        // of 106, which leaves 6. Extra clicks past 20 print nothing.
        foreach (int stat in new[] { 2, 1, 3, 4, 5, 6 }) Click("statUI0" + stat, 21);
        string screen = Run("wait 0.6", "show");
        foreach (string key in new[] { "speedStat", "damageStat", "rangeStat", "vitalityStat", "hireStat", "trapStat" })
            Assert.Equal("20", Saved(key));
        Assert.Equal("6", Saved("statPoint"));
        Assert.Contains("stats: damage 20 speed 20 range 20 vitality 20 hire 20 trap 20", screen);
        Assert.Matches(@"hud: HP \d+/520 MP \d+/260 points 6 ", screen);
        Assert.Equal(expected(), dps.text);
    }

    [Fact]
    public void TrapsUnlockAtStatPlusHalfTrapMasteryOfFourTheComboAtTwelvesAndTellOnce()
    {
        Start(Returning + " statPoint=42");
        Run("wait 0.5");
        // One level short the trap stays locked and silent; the next level unlocks it with its message.
        void Unlocks(string stat, string trapButton, string trap, string message)
        {
            string locked = Run("click " + trapButton, "show");
            Assert.DoesNotContain("trap " + trap, locked);
            Assert.DoesNotContain(message, locked);
            string unlocked = Run("click " + stat, "click " + trapButton, "show");
            Assert.Contains("message: " + message, unlocked);
            Assert.Contains("trap " + trap, unlocked);
        }

        // The 42 points are spent exactly: damage, range and speed each reach 12 by the combo
        // check (3+1+7+1, 2+1+9, 1+1+10), and trap mastery takes 6.
        Click("statUI01", 3);
        Unlocks("statUI01", "trapUI03", "nova", "Nova trap unlocked!");
        Click("statUI06", 3);
        Click("statUI03", 2);
        Unlocks("statUI03", "trapUI01", "force", "Force trap unlocked!");
        Click("statUI06", 3);
        Click("statUI02", 1);
        Unlocks("statUI02", "trapUI02", "blade", "Blade trap unlocked!");

        Click("statUI03", 9);
        Click("statUI02", 10);
        Click("statUI01", 7);
        Assert.DoesNotContain("Combo", Run("show"));
        string screen = Run("click statUI01", "show");
        Assert.Contains("message: Combo unlocked!", screen);
        Assert.Contains("instruction: Turn on all three skills to strike combos.", screen);

        // Restarting from the written save must keep all three traps unlocked without repeating
        // their messages.
        Start(File.ReadAllText(savePath));
        screen = Run("wait 1", "click trapUI01", "click trapUI02", "click trapUI03", "show");
        Assert.DoesNotContain("message:", screen);
        Assert.DoesNotContain("instruction:", screen);
        foreach (string trap in new[] { "force", "blade", "nova" }) Assert.Contains("trap " + trap, screen);
    }

    [Fact]
    public void HiresNeedAFreeSlotFewerThanFiveOfTheKindNoCooldownAndALivingHero()
    {
        Start(Returning + " hireStat=19 statPoint=1");
        Run("wait 0.5");
        Assert.Contains("hire 1/5 [1 0 0]", Run("click hireUI01", "show"));
        // Clicked again at once, the hire is refused. Five seconds later a second kind is still
        // refused.
        Assert.Contains("hire 1/5 [1 0 0]", Run("click hireUI01", "wait 5", "click hireUI02", "show"));
        // A pooled hire pickup is activated at the hero's feet; 1.2 seconds later the leader's
        // hire cooldown is zero.
        GameObject item = (GameObject)Pool.poolHireObject[0];
        item.transform.position = Scene.Hero.transform.position;
        item.SetActive(true);
        Run("wait 1.2");
        Assert.Equal(0, Leader.hireCoolDown);
        Assert.Contains("hire 2/5 [2 0 0]", Run("click hireUI01", "show"));
        Assert.Contains("hire 5/5 [5 0 0]", Run("wait 11.1", "click hireUI01", "wait 11.1", "click hireUI01", "wait 11.1", "click hireUI01", "show"));
        Assert.Contains("hire 5/5 [5 0 0]", Run("wait 11.1", "click hireUI02", "show"));
        // Raising the hire stat to 20 makes a sixth slot, but a sixth of the first kind is
        // refused.
        Assert.Contains("hire 5/6 [5 0 0]", Run("click statUI05", "click hireUI01", "show"));
        // After the sixth hire every slot is full, so the third kind is refused.
        Assert.Contains("hire 6/6 [5 1 0]", Run("click hireUI02", "wait 10.1", "click hireUI03", "show"));

        Of<HireController>((GameObject)Pool.hireList01[0]).life = 0;
        Assert.Contains("hire 5/6 [4 1 0]", Run("wait 2.5", "show"));
        // With the hero dead, hiring is refused until leaderRevive is clicked.
        Hero.life = 0;
        Assert.Contains("hire 5/6 [4 1 0]", Run("wait 0.1", "click hireUI03", "show"));
        Assert.Contains("hire 6/6 [4 1 1]", Run("click leaderRevive", "click hireUI03", "show"));
    }

    [Fact]
    public void TheGateOpensOnlyAtProgressThirtySixAndItsLevelEndsTheGameWithoutProgress()
    {
        string screen = null;
        // The order of the progress values is chosen so the game is left at 36, where the gate is
        // open, for the level-100 clear.
        foreach (int progress in new[] { 35, 37, 36 })
        {
            Start("progress=" + progress);
            Warp(Scene.Hero, new Vector3(0, 0, 455));
            screen = Run("wait 0.5", "show");
            Assert.Contains(progress == 36 ? "gate: (0.0, 0.0, 462.0) open" : "gate: (0.0, 0.0, 462.0) closed", screen);
            Assert.Equal(progress == 36, screen.Contains("level 100:"));
        }
        Clear(100);
        screen = Run("show");
        Assert.Contains("end-game: You cleared the hidden level. The end!", screen);
        Assert.Contains("paused", screen);
        Assert.Equal("36", Saved("progress"));
    }

    [Fact]
    public void RoundsWaitForTheirEnemiesAndAClearDropsAPointShowsTheCoinAndRaisesProgressOnlyWhenHigher()
    {
        Start("progress=2 firstStat=2 firstSkill=2");
        EnemySpawner level = Of<EnemySpawner>(Scene.Level(1));
        Warp(Scene.Hero, Scene.Level(1).transform.position);
        Run("wait 0.1");
        EnemyController[] round = GameObject.FindGameObjectsWithTag("Target").Select(Of<EnemyController>).ToArray();
        Assert.Equal(3, round.Length);
        // Very high life means only the enemies set to zero below die.
        foreach (EnemyController e in round) e.life = 100000;
        round[0].life = round[1].life = 0;
        Run("wait 2.5");
        Assert.Equal(1, level.round);
        round[2].life = 0;
        Run("wait 0.5");
        // The next round starts later than 0.5 seconds but within 2.5 seconds after the last kill.
        Assert.Equal(1, level.round);
        Run("wait 2");
        Assert.Equal(2, level.round);
        Assert.Contains("button extraPoint is not shown", Run("click extraPoint"));

        Clear(1);
        Assert.Contains("pickup stat", Run("show"));
        Assert.Contains("watch-ad", Run("click extraPoint", "show"));
        // Clearing level 1 while progress is 2 leaves progress unchanged; clearing level 3 raises
        // it.
        Assert.Equal("2", Saved("progress"));
        Clear(3);
        Assert.Equal("3", Saved("progress"));
    }

    [Fact]
    public void AFailedAdOnlyUnpausesWithItsMessageAndAFinishedOneRevivesInTheLevel()
    {
        Start(Returning);
        Of<NavMeshAgent>(Scene.Hero).Warp(new Vector3(0, 0, 11));
        Run("wait 1");
        Hero.life = 0;
        Run("wait 0.1");
        // The ad result is set before the click, so the revive path reads it.
        Advertisement.result = ShowResult.Failed;
        string screen = Run("click adRevive", "show");
        Assert.Contains("message: The reward could not be given.", screen);
        Assert.Contains(" running", screen);
        Assert.Contains("revive: Revive", screen);
        Assert.True(Hero.IsDead());

        Advertisement.result = ShowResult.Finished;
        screen = Run("click adRevive", "wait 1.1", "show");
        Assert.Contains("message: You recovered!", screen);
        Assert.DoesNotContain("revive: Revive", screen);
        Assert.False(Hero.IsDead());
        // A finished ad brings the hero back inside level 1, not outside it.
        Assert.Equal(Scene.Level(1), Hero.currentLevel);
    }
}
