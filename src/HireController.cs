using System;
using System.Collections;
using UnityEngine;

// Companion AI for the leader and every hired copy of ItemPooler.hireObject01-03: fights the
// closest enemy or follows the hero; the leader also hires the others and revives itself.
[Serializable]
public class HireController : MonoBehaviour {
    public int attackType = 1;
    public float life = 200.0f;
    public float maxLife = 200.0f;
    [HideInInspector] public float curMaxLife = 200.0f;
    [HideInInspector] public float hireMultiplier = 1.0f;
    public float attackDistance = 1.0f;
    public float attackSpeed = 1.0f;
    public float hireInterval = 60.0f;
    public float hireSlot = 1.0f;
    [HideInInspector] public int hireList01;
    [HideInInspector] public int hireList02;
    [HideInInspector] public int hireList03;
    [HideInInspector] public int hireNumber;
    [HideInInspector] public float hireCoolDown;
    [HideInInspector] public float currentInterval;
    [HideInInspector] public float reviveCoolDown;
    GameObject player;
    GameObject leader;
    GameObject itemPool;
    GameObject skillArea;
    GameObject label;
    GameObject target;
    float targetDistance;
    float searchRange = 15.0f;
    float followDistance = 3.0f;
    float attackAttempt;
    float attackBuffer;
    float findCoolDown;
    float moveCoolDown;
    float attackCoolDown;
    float damageCoolDown;
    float bleedAmount;
    float bleedTime;
    float startBleed;
    float resistPoint = 0.7f;
    bool attacking;
    bool bleeding;
    SoundController sound;
    PlayerController playerController;
    PlayerInfo playerInfo;
    HireController leaderController;
    ItemPooler itemPooler;
    HireSkill hireSkill;
    HealthBar healthBar;
    NavMeshAgent navComponent;

    public virtual void Awake () {
        player = GameObject.FindWithTag("Player");
        itemPool = GameObject.FindWithTag("Pool");
        skillArea = transform.Find("Skill").gameObject;
        label = transform.Find("Label").gameObject;
        playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
        playerInfo = (PlayerInfo)player.GetComponent(typeof(PlayerInfo));
        leader = playerController.leader;
        leaderController = (HireController)leader.GetComponent(typeof(HireController));
        itemPooler = (ItemPooler)itemPool.GetComponent(typeof(ItemPooler));
        hireSkill = (HireSkill)skillArea.GetComponent(typeof(HireSkill));
        healthBar = (HealthBar)label.GetComponent(typeof(HealthBar));
        sound = (SoundController)Camera.main.GetComponent(typeof(SoundController));
        navComponent = (NavMeshAgent)transform.GetComponent(typeof(NavMeshAgent));
    }

    public virtual void OnEnable () { ApplyRevive(false); }

    // Hire buttons, wired to the leader.
    public virtual void Hire01 () { ApplyHire(1); }
    public virtual void Hire02 () { ApplyHire(2); }
    public virtual void Hire03 () { ApplyHire(3); }

    // The buttons only look disabled, so every rule is checked here: cooldown over, hero alive, a
    // free slot (hireSlot floored, so 1.75 still means 1) and fewer than 5 of the kind.
    public virtual void ApplyHire (int type) {
        UnityScript.Lang.Array hireList = itemPooler.hireList01;
        int hireCount = hireList01;
        if (type == 2) { hireList = itemPooler.hireList02; hireCount = hireList02; }
        else if (type == 3) { hireList = itemPooler.hireList03; hireCount = hireList03; }
        if (hireCoolDown > 0 || playerController.IsDead() || hireNumber >= Mathf.Floor(hireSlot) || hireCount >= 5) return;

        for (int i = 0; i < hireList.length; i++) {
            GameObject hire = (GameObject)hireList[i];
            if (hire.activeSelf) continue;
            HireController hireController = (HireController)hire.GetComponent(typeof(HireController));
            // HireSkill builds its damage from the multiplier on enable, so it is set first.
            hireController.hireMultiplier = hireMultiplier;
            hire.transform.position = transform.TransformPoint(UnityEngine.Random.Range(-1.5f, 1.5f), 0, -1.5f);
            hire.SetActive(true);
            itemPooler.CastFX(itemPooler.poolHireFX, hire.transform.position);
            StartCoroutine(sound.EventHire());
            currentInterval = hireInterval;
            hireCoolDown = hireInterval;
            playerInfo.DisableHire();
            CountHire(type, 1);
            break;
        }
    }

    // A companion counts until it is hidden, so the pool has a free copy for any kind below 5.
    public virtual void CountHire (int type, int amount) {
        if (type == 1) hireList01 += amount;
        else if (type == 2) hireList02 += amount;
        else if (type == 3) hireList03 += amount;
        hireNumber += amount;
        playerInfo.UpdateHireButton();
    }

    public virtual void ReduceCD (float amount) {
        bool coolingDown = hireCoolDown > 0;
        hireCoolDown = Mathf.Max(hireCoolDown - amount, 0);
        reviveCoolDown = Mathf.Max(reviveCoolDown - amount, 0);
        // An emptied cooldown gives the buttons back just as the countdown running out does.
        if (coolingDown && hireCoolDown <= 0 && !playerController.IsDead()) playerInfo.EnableHire();
    }

    public virtual void ApplyHeal (float amount) {
        // Heals a percent of curMaxLife: 10 on 200 gives 20.
        if (life <= 0) return;
        if (life < curMaxLife) life += amount / 100 * curMaxLife;
        if (life > curMaxLife) life = curMaxLife;
    }

    // Reads damageInfo as PlayerController does: [0] attacker, [1] damage (scaled 0.8 to 1.2),
    // [4] bleed time, [5] bleed rate, [6] knockback; EnemySkill sends only these 7 entries.
    public virtual IEnumerator ApplyDamage (object[] damageInfo) {
        if (life <= 0 || damageCoolDown > 0) yield break;
        damageCoolDown = 0.1f;
        GameObject attacker = (GameObject)damageInfo[0];
        Vector3 attackerDirection = new Vector3(attacker.transform.position.x, transform.position.y, attacker.transform.position.z) - transform.position;
        float receivedDamage = Convert.ToSingle(damageInfo[1]) * UnityEngine.Random.Range(0.8f, 1.2f);
        float knockbackAmount = Convert.ToSingle(damageInfo[6]);
        // One roll decides interruption, miss and knockback together.
        float interruptPoint = UnityEngine.Random.value;
        float startKnockback = Time.time;
        // Each interruption raises the threshold by 0.06 and FixedUpdate decays it back to 0.7,
        // so a companion under a flurry of hits is interrupted less often.
        if (interruptPoint > resistPoint) {
            if (resistPoint < 0.94f) resistPoint += 0.06f;
            moveCoolDown = 0.3f;
            attackCoolDown = 0.5f;
            // A buffer near -1 is what IsHurt reads as the hurt state.
            attackBuffer = -1;
        }

        // A roll of 0.04 or less is a miss.
        if (interruptPoint > 0.04f) {
            if (receivedDamage != 0) healthBar.ShowDamage(Mathf.Round(receivedDamage).ToString());
            life -= receivedDamage;
            healthBar.UpdateBar();
            if (Convert.ToSingle(damageInfo[4]) != 0) {
                bleedTime = Convert.ToSingle(damageInfo[4]);
                StartCoroutine(ApplyBleed(Convert.ToSingle(damageInfo[5])));
            }
            // Slides back for knockbackAmount * 0.04 s at knockbackAmount units per second.
            if (knockbackAmount != 0) {
                transform.rotation = Quaternion.LookRotation(attackerDirection);
                while (Time.time <= startKnockback + knockbackAmount * 0.04f) {
                    transform.Translate(0, 0, -knockbackAmount * Time.deltaTime);
                    yield return null;
                }
            }
        } else healthBar.ShowDamage("Miss");
    }

    // One bleed loop at a time: a new hit restarts its time and rate instead of stacking.
    public virtual IEnumerator ApplyBleed (float amount) {
        startBleed = Time.time;
        bleedAmount = amount;
        if (bleeding) yield break;
        bleeding = true;
        // Backdated 0.1 s: the first number shows after 0.4 s, then every 0.5 s as half the rate.
        float currentTime = Time.time - 0.1f;
        while (bleeding && Time.time <= startBleed + bleedTime) {
            if (life > 0) life -= Time.deltaTime * bleedAmount;
            if (Time.time > currentTime + 0.5f) {
                currentTime = Time.time;
                healthBar.ShowDamage(Mathf.Round(bleedAmount / 2).ToString());
            }
            yield return null;
        }
        bleeding = false;
    }

    // Without a target it walks to the hero; rechecked every 0.3 s, it stops 2 to 3 units off.
    public virtual void ApplyMove () {
        if (moveCoolDown <= 0) {
            FindTargetDistance();
            if (!target || targetDistance <= attackDistance + 4) moveCoolDown = 0.3f;
            else moveCoolDown = 0.6f;

            if (target && targetDistance > attackDistance && damageCoolDown <= 0) {
                navComponent.Resume();
                navComponent.SetDestination(target.transform.position);
            } else if (!target && Vector3.Distance(player.transform.position, transform.position) > followDistance) {
                navComponent.Resume();
                navComponent.SetDestination(player.transform.position);
            } else navComponent.Stop();
        }

        // Attacks wait until the agent has slowed down.
        if (IsMoving()) attackCoolDown = 0.15f;
    }

    // Started every physics step, so attackAttempt and attackCoolDown keep strikes from
    // overlapping. Type 1 hits through HireSkill's trigger, 2 shoots and 3 heals after 0.5 s.
    public virtual IEnumerator ApplyAttack () {
        if (attackAttempt <= 0) {
            FindTargetDistance();
            if (target && targetDistance <= attackDistance) {
                if (attackCoolDown <= 0) {
                    attacking = true;
                    attackCoolDown = attackSpeed * 0.3f;
                    moveCoolDown = attackSpeed * 0.2f;
                    transform.rotation = Quaternion.LookRotation(FindTargetDirection(true));

                    if (attackType == 1) {
                        // With attackSpeed 1 this is 0.34 s; the hit lands in its last 0.1 s.
                        attackBuffer = attackSpeed * 0.1f + (0.32f - attackSpeed * 0.08f);
                        StartCoroutine(sound.AttackSpear(0.2f));
                    } else if (attackType == 2) {
                        yield return new WaitForSeconds(0.5f);
                        if (IsDead() || !target) yield break;
                        hireSkill.RangeAttack(FindTargetDirection(false));
                        StartCoroutine(sound.AttackGun(0));
                    } else if (attackType == 3) {
                        yield return new WaitForSeconds(0.5f);
                        if (IsDead()) yield break;
                        hireSkill.AreaHeal();
                        sound.SkillHeal();
                    }
                } else {
                    attacking = false;
                    attackAttempt = attackCoolDown;
                }
            } else if (target && targetDistance <= attackDistance + 4) attackAttempt = 0.6f;
            else attackAttempt = 1.2f;
        } else attacking = false;
    }

    // Runs from OnEnable after Awake; a teleport lands 1.5 units beside the hero.
    public virtual void ApplyRevive (bool teleport) {
        gameObject.tag = "Hire";
        curMaxLife = maxLife * hireMultiplier;
        life = curMaxLife;
        target = null;
        navComponent.enabled = true;
        healthBar.UpdateBar();
        if (teleport) {
            Vector3 p = player.transform.position;
            p.x = p.x + 1.5f;
            navComponent.Warp(p);
        }
    }

    public virtual IEnumerator ApplyDie () {
        // FixedUpdate starts this every step while dead; the Dead tag lets only the first run on.
        if (gameObject.CompareTag("Dead")) yield break;
        gameObject.tag = "Dead";
        life = 0;
        attackBuffer = 0;
        attacking = false;
        bleeding = false;
        navComponent.Stop();
        navComponent.enabled = false;

        // The leader lies until FixedUpdate (or ReduceCD) empties reviveCoolDown; a hired
        // companion leaves its slot and goes back to the pool.
        if (gameObject == leader) {
            reviveCoolDown = 30;
            while (reviveCoolDown > 0) yield return null;
            reviveCoolDown = 0;
            ApplyRevive(true);
        } else {
            yield return new WaitForSeconds(2);
            leaderController.CountHire(attackType, -1);
            gameObject.SetActive(false);
        }
    }

    // Searches at most once a second; with no enemy within searchRange it stays with the hero.
    public virtual void FindClosestEnemy () {
        if (findCoolDown > 0) return;
        GameObject closest = null;
        float distance = searchRange * searchRange;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Target")) {
            float enemyDistance = (enemy.transform.position - transform.position).sqrMagnitude;
            if (enemyDistance < distance) {
                closest = enemy;
                distance = enemyDistance;
            }
        }
        target = closest;
        FindTargetDistance();
        findCoolDown = 1;
    }

    public virtual void FindTargetDistance () { if (target) targetDistance = Vector3.Distance(target.transform.position, transform.position); }

    public virtual Vector3 FindTargetDirection (bool ignoreY) {
        Vector3 dir = transform.TransformDirection(0, 0, 1);
        if (target) dir = target.transform.position - transform.position;
        if (ignoreY) dir.y = 0;
        return dir;
    }

    public virtual void FixedUpdate () {
        if (life > 0) {
            ApplyMove();
            StartCoroutine(ApplyAttack());
            // Out of reach it looks again, so it turns to a closer enemy or back to the hero.
            if (!target || targetDistance > attackDistance) FindClosestEnemy();
            // An enemy hidden back into the pool (an abandoned level) is dropped like a dead one.
            if (target && (target.CompareTag("Dead") || !target.activeInHierarchy)) target = null;
        } else StartCoroutine(ApplyDie());

        // Only the leader ever has these cooldowns running.
        if (hireCoolDown > 0) {
            hireCoolDown -= Time.deltaTime;
            if (hireCoolDown <= 0 && !playerController.IsDead()) playerInfo.EnableHire();
        }
        if (reviveCoolDown > 0) reviveCoolDown -= Time.deltaTime;
        if (moveCoolDown > 0) moveCoolDown -= Time.deltaTime;
        if (findCoolDown > 0) findCoolDown -= Time.deltaTime;
        if (damageCoolDown > 0) damageCoolDown -= Time.deltaTime;
        if (attackCoolDown > 0) attackCoolDown -= Time.deltaTime;
        if (attackAttempt > 0) attackAttempt -= Time.deltaTime;
        if (attackBuffer > 0) attackBuffer -= Time.deltaTime;
        // Only the hurt value set in ApplyDamage is counted back up.
        if (attackBuffer < -0.95f) attackBuffer += Time.deltaTime;
        if (resistPoint > 0.7f) resistPoint -= Time.deltaTime * 0.02f;
    }

    public virtual bool IsMoving () { return navComponent.velocity.magnitude > 0.1f; }
    public virtual bool IsAttacking () { return attacking; }
    // True in the last 0.1 s of the melee windup, when HireSkill's trigger deals the hit.
    public virtual bool IsDealingDamage () { return attackBuffer > 0 && attackBuffer < 0.1f; }
    public virtual bool IsHurt () { return damageCoolDown > 0.05f && attackBuffer < -0.95f; }
    public virtual bool IsBeingAttacked () { return damageCoolDown > 0; }
    public virtual bool IsDead () { return life <= 0; }
}
