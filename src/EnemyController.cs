/*
 * Drives one enemy in Unity. Each FixedUpdate it moves toward a target with a NavMeshAgent, starts
 * an attack coroutine, searches for the nearest "Hire"-tagged object or the player, and counts
 * down cooldown timers that every method reads and sets. Hits arrive through ApplyDamage and may
 * stun, bleed, knock back or drop pooled items. At zero life, ApplyDie tags the object "Dead" and
 * deactivates it, and re-enabling it runs ApplyRevive. Effect objects are created once in Awake as
 * inactive children and later only switched on.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class EnemyController : MonoBehaviour {
    public int attackType;
    public float life = 100.0f;
    public float maxLife = 100.0f;
    /// <summary>
    /// Set by ApplyRevive to maxLife times levelMultiplier, so 100 with a multiplier of 1.5 gives
    /// 150.
    /// </summary>
    [HideInInspector] public float curMaxLife = 100.0f;
    public float damageMultiplier = 1.0f;
    [HideInInspector] public float levelMultiplier = 1.0f;
    public float attackDistance = 1.0f;
    public float attackSpeed = 1.0f;
    public float stunResist;
    public float knockResist;
    public GameObject normalFX;
    public GameObject bleedFX;
    public GameObject stunFX;
    public GameObject knockFX;
    public GameObject dieFX;
    GameObject itemPool;
    GameObject poolNormalFX;
    GameObject poolBleedFX;
    GameObject poolStunFX;
    GameObject poolKnockFX;
    GameObject poolDieFX;
    GameObject skillArea;
    GameObject player;
    GameObject label;
    GameObject target;
    float targetDistance;
    float attackAttempt;
    float attackBuffer;
    float findCoolDown;
    float moveCoolDown;
    float attackCoolDown;
    float damageCoolDown;
    float bleedAmount;
    float bleedTime;
    float startBleed;
    float stunTime;
    /// <summary>
    /// A hit interrupts the enemy only when its random roll exceeds this value. Each interrupt
    /// raises it by 0.06, up to about 0.94, and FixedUpdate lowers it by 0.02 per second back
    /// toward 0.7, so a rapid string of hits interrupts less and less often.
    /// </summary>
    float resistPoint = 0.7f;
    bool attacking;
    bool bleeding;
    SoundController sound;
    SmoothFollow cameraShake;
    ItemPooler itemPooler;
    EnemySkill enemySkill;
    HealthBar healthBar;
    NavMeshAgent navComponent;

    /// <summary>
    /// Needs child objects named "Skill" and "Label" and scene objects tagged "Player" and "Pool".
    /// Calling .gameObject on a missing child throws a NullReferenceException.
    /// </summary>
    public virtual void Awake () {
        player = GameObject.FindWithTag("Player");
        itemPool = GameObject.FindWithTag("Pool");
        skillArea = transform.Find("Skill").gameObject;
        label = transform.Find("Label").gameObject;
        sound = (SoundController)Camera.main.GetComponent(typeof(SoundController));
        cameraShake = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
        itemPooler = (ItemPooler)itemPool.GetComponent(typeof(ItemPooler));
        healthBar = (HealthBar)label.GetComponent(typeof(HealthBar));
        enemySkill = (EnemySkill)skillArea.GetComponent(typeof(EnemySkill));
        navComponent = (NavMeshAgent)transform.GetComponent(typeof(NavMeshAgent));
        if (normalFX) poolNormalFX = PoolFX(normalFX);
        if (bleedFX) poolBleedFX = PoolFX(bleedFX);
        if (stunFX) poolStunFX = PoolFX(stunFX);
        if (knockFX) poolKnockFX = PoolFX(knockFX);
        if (dieFX) poolDieFX = PoolFX(dieFX);
    }

    /// <summary>
    /// On first activation this runs after Awake, so healthBar and navComponent are already set. It
    /// runs again whenever the object is reactivated after ApplyDie deactivated it.
    /// </summary>
    public virtual void OnEnable () { ApplyRevive(); }

    /// <summary>
    /// Instantiates one reusable copy of an effect prefab, inactive and parented to this enemy so
    /// it follows it. The death effect sits 0.1 above the pivot and all others sit 1.5 above.
    /// </summary>
    public virtual GameObject PoolFX (GameObject poolObject) {
        GameObject poolFX = Instantiate(poolObject);
        poolFX.SetActive(false);
        poolFX.transform.SetParent(transform);
        poolFX.transform.position = transform.position;
        if (poolObject == dieFX) {
            var fxPos = poolFX.transform.position;
            fxPos.y = poolFX.transform.position.y + 0.1f;
            poolFX.transform.position = fxPos;
        } else {
            var fxPos = poolFX.transform.position;
            fxPos.y = poolFX.transform.position.y + 1.5f;
            poolFX.transform.position = fxPos;
        }
        return poolFX;
    }

    public virtual void CastFX (GameObject castObject) { castObject.SetActive(true); }

    /// <summary>
    /// The damageInfo layout is read by index: 0 the attacker GameObject, 1 damage, 2 stun
    /// duration, 3 stun chance, 4 bleed duration, 5 bleed rate per second, 6 knockback strength, 7
    /// drop chance.
    /// </summary>
    public virtual IEnumerator ApplyDamage (object[] damageInfo) {
        // Hits are ignored while dead or within 0.1 seconds of the last accepted hit.
        if (!(life <= 0 || damageCoolDown > 0)) {
            damageCoolDown = 0.1f;
            GameObject attacker = (GameObject)damageInfo[0];
            Vector3 relativeAttackerPosition = new Vector3(attacker.transform.position.x, transform.position.y, attacker.transform.position.z);
            Vector3 attackerDirection = relativeAttackerPosition - transform.position;
            float attackDamage = Convert.ToSingle(damageInfo[1]);
            // Damage varies by up to 20% either way, so 50 becomes 40 to 60.
            float receivedDamage = attackDamage * UnityEngine.Random.Range(0.8f, 1.2f);
            float stunChance = Convert.ToSingle(damageInfo[3]);
            float knockbackAmount = Convert.ToSingle(damageInfo[6]);
            float dropChance = Convert.ToSingle(damageInfo[7]);
            // One random roll decides target switching, interruption, miss, stun, knockback and
            // drop together, so these outcomes are correlated.
            float interruptPoint = UnityEngine.Random.value;
            float startKnockback = Time.time;
            // When not in attack cooldown, about half of all hits retarget the enemy onto its
            // attacker.
            if (interruptPoint > 0.5f && attackCoolDown <= 0) target = attacker;
            if (interruptPoint > resistPoint) {
                if (resistPoint < 0.94f) resistPoint += 0.06f;
                moveCoolDown = 0.3f;
                attackCoolDown = 0.5f;
                // Setting -1 puts the enemy in the hurt state read by IsHurt and cancels any
                // pending damage window.
                attackBuffer = -1;
            }
            // Rolls of 0.04 or lower, about 4%, are shown as "Miss" and deal nothing.
            if (interruptPoint > 0.04f) {
                if (receivedDamage != 0) healthBar.ShowDamage(Mathf.Round(receivedDamage).ToString());
                StartCoroutine(sound.DamageZombie());
                CastFX(poolNormalFX);
                life -= receivedDamage;
                healthBar.UpdateBar();
                // With a stun chance of 0.3 and a stunResist of 0.1 the threshold is 0.8, so about
                // 20% of hits stun.
                if (interruptPoint > 1 - stunChance + stunResist) {
                    stunTime = Convert.ToSingle(damageInfo[2]);
                    CastFX(poolStunFX);
                }
                if (Convert.ToSingle(damageInfo[4]) != 0) {
                    bleedTime = Convert.ToSingle(damageInfo[4]);
                    StartCoroutine(ApplyBleed(Convert.ToSingle(damageInfo[5])));
                    CastFX(poolBleedFX);
                }
                if (knockbackAmount != 0 && interruptPoint > knockResist) {
                    CastFX(poolKnockFX);
                    transform.rotation = Quaternion.LookRotation(attackerDirection);
                    // Pushes the enemy backward for knockbackAmount times 0.04 seconds at
                    // knockbackAmount units per second. A strength of 10 lasts 0.4 seconds and
                    // covers about 4 units.
                    while (Time.time <= startKnockback + knockbackAmount * 0.04f) {
                        transform.Translate(0, 0, -knockbackAmount * Time.deltaTime);
                        yield return null;
                    }
                }
            } else healthBar.ShowDamage("Miss");
            // This only calls DropItem, which then makes its own independent rolls for each item
            // kind.
            if (interruptPoint < dropChance) DropItem();
        }
    }

    /// <summary>
    /// A new bleed always restarts startBleed. If one is already running, the existing loop is
    /// extended with the new bleedTime but keeps its original rate.
    /// </summary>
    public virtual IEnumerator ApplyBleed (float amount) {
        startBleed = Time.time;
        if (bleeding) yield break;

        bleeding = true;
        float currentTime = Time.time - 0.1f;

        // Damage is applied per frame at amount per second, and clearing bleeding (as ApplyDie
        // does) ends the loop early.
        while (bleeding && Time.time <= startBleed + bleedTime) {
            if (life > 0) life -= Time.deltaTime * amount;
            if (Time.time > currentTime + 0.5f) {
                currentTime = Time.time;
                // Displays amount/2, the damage dealt per half second. Because currentTime starts
                // 0.1 seconds back, the first number appears after 0.4 seconds.
                healthBar.ShowDamage(Mathf.Round(amount / 2).ToString());
            }
            yield return null;
        }

        bleeding = false;
    }

    /// <summary>
    /// Repaths less often the farther the target is: every 0.3, 0.6 or 1.2 seconds. It uses the
    /// targetDistance last computed by ApplyAttack or FindClosestEnemy.
    /// </summary>
    public virtual void ApplyMove () {
        if (moveCoolDown <= 0) {
            if (targetDistance <= attackDistance) moveCoolDown = 0.3f;
            else if (targetDistance <= attackDistance + 4) moveCoolDown = 0.6f;
            else moveCoolDown = 1.2f;

            if (target && targetDistance > attackDistance && stunTime <= 0 && damageCoolDown <= 0) {
                navComponent.Resume();
                navComponent.SetDestination(target.transform.position);
            } else navComponent.Stop();
        }

        // While the agent is moving faster than 0.1, attacks stay blocked.
        if (IsMoving()) attackCoolDown = 0.15f;
    }

    /// <summary>
    /// Started on every FixedUpdate, so attackAttempt and attackCoolDown are what keep attacks from
    /// starting each tick.
    /// </summary>
    public virtual IEnumerator ApplyAttack () {
        if (attackAttempt <= 0) {
            FindTargetDistance();
            if (target && targetDistance <= attackDistance) {
                if (attackCoolDown <= 0 && stunTime <= 0) {
                    attacking = true;
                    attackCoolDown = attackSpeed * 0.3f;
                    moveCoolDown = attackSpeed * 0.2f;
                    transform.rotation = Quaternion.LookRotation(FindTargetDirection(true));

                    float skillAttack = UnityEngine.Random.value;
                    if (attackType == 1 || attackType == 3) {
                        // The damage window is 0.32 plus 0.02 times attackSpeed. With attackSpeed
                        // 1 it is 0.34, and IsDealingDamage is true from about 0.24 to 0.34
                        // seconds after the swing.
                        attackBuffer = attackSpeed * 0.1f + (0.32f - attackSpeed * 0.08f);
                        StartCoroutine(sound.AttackZombie(0.2f));
                    }
                    if (attackType == 2) {
                        // The ranged shot fires after 0.5 seconds and is skipped if the enemy died
                        // or lost its target during the wait.
                        yield return new WaitForSeconds(0.5f);
                        if (IsDead() || !target) yield break;
                        enemySkill.RangeAttack(FindTargetDirection(false));
                        StartCoroutine(sound.AttackBlood(0));
                    }
                    // Type 3 also melees, and on about 20% of its attacks it adds a poison attack
                    // half a second later.
                    if (attackType == 3 && skillAttack > 0.8f) {
                        yield return new WaitForSeconds(0.5f);
                        if (IsDead()) yield break;
                        enemySkill.PoisonAttack();
                        StartCoroutine(sound.AttackPoison(0));
                    }
                } else {
                    attacking = false;
                    // In range but cooling down or stunned: the next try waits until the attack
                    // cooldown would end.
                    attackAttempt = attackCoolDown;
                }
            } else if (target && targetDistance <= attackDistance + 4) attackAttempt = 0.6f;
            else attackAttempt = 1.2f;
        } else attacking = false;
    }

    /// <summary>
    /// The "Target" tag and re-enabling the agent undo what ApplyDie set.
    /// </summary>
    public virtual void ApplyRevive () {
        gameObject.tag = "Target";
        curMaxLife = maxLife * levelMultiplier;
        life = curMaxLife;
        target = null;
        healthBar.UpdateBar();
        navComponent.enabled = true;
    }

    public virtual IEnumerator ApplyDie () {
        // ApplyDie is started on every FixedUpdate while life is zero or below, and this tag check
        // lets only the first run proceed.
        if (gameObject.CompareTag("Dead")) {
            yield break;
        }
        gameObject.tag = "Dead";

        life = 0;
        attackBuffer = 0;
        attacking = false;
        bleeding = false;
        DropItem();

        navComponent.Stop();
        navComponent.enabled = false;

        // When maxLife exceeds 1000, it plays a quake, camera shake and death effect, and the body
        // stays 5.6 seconds instead of 2.
        if (maxLife > 1000) {
            sound.ZombieDie();
            yield return new WaitForSeconds(0.6f);
            sound.EventQuake();
            cameraShake.Shake(4);
            CastFX(poolDieFX);
            yield return new WaitForSeconds(5.0f);
        } else yield return new WaitForSeconds(2);

        // Deactivating allows reuse, and the next activation revives the enemy through OnEnable.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Three independent 5% rolls, one each for heal, regen and hire items. Each success activates
    /// the first inactive pooled object of that kind near the enemy, and nothing drops if all of
    /// them are active.
    /// </summary>
    public virtual void DropItem () {
        float dropPoint = UnityEngine.Random.value;
        Vector3 dropPosition;
        if (dropPoint > 0.95f) {
            dropPosition = new Vector3(UnityEngine.Random.Range(-1, 1), 0.5f, UnityEngine.Random.Range(-1, 1));
            for (int i = 0; i < itemPooler.poolHealObject.length; i++) {
                GameObject poolObject = (GameObject)itemPooler.poolHealObject[i];
                if (!poolObject.activeSelf) {
                    poolObject.transform.position = transform.position + dropPosition;
                    poolObject.SetActive(true);
                    break;
                }
            }
        }
        dropPoint = UnityEngine.Random.value;
        if (dropPoint > 0.95f) {
            dropPosition = new Vector3(UnityEngine.Random.Range(-1, 1), 0.5f, UnityEngine.Random.Range(-1, 1));
            for (int i = 0; i < itemPooler.poolRegenObject.length; i++) {
                GameObject poolObject = (GameObject)itemPooler.poolRegenObject[i];
                if (!poolObject.activeSelf) {
                    poolObject.transform.position = transform.position + dropPosition;
                    poolObject.SetActive(true);
                    break;
                }
            }
        }
        dropPoint = UnityEngine.Random.value;
        if (dropPoint > 0.95f) {
            dropPosition = new Vector3(UnityEngine.Random.Range(-1, 1), 0.5f, UnityEngine.Random.Range(-1, 1));
            for (int i = 0; i < itemPooler.poolHireObject.length; i++) {
                GameObject poolObject = (GameObject)itemPooler.poolHireObject[i];
                if (!poolObject.activeSelf) {
                    poolObject.transform.position = transform.position +dropPosition;
                    poolObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Searches at most once every 2 seconds. If no candidate exists, target becomes null.
    /// </summary>
    public virtual void FindClosestEnemy () {
        if (findCoolDown > 0) return;

        GameObject[] gameObjects = null;
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        gameObjects = GameObject.FindGameObjectsWithTag("Hire");
        // The player counts only while it still has the "Player" tag.
        if (player && player.gameObject.CompareTag("Player")) gameObjects = gameObjects.Concat(new GameObject[]{player}).ToArray();

        if (gameObjects != null) {
            foreach (var gameObjectEntry in gameObjects) {
                var diff = gameObjectEntry.transform.position - position;
                // Squared distances give the same nearest object as real distances without a
                // square root.
                var objectDistance = diff.sqrMagnitude;
                if (objectDistance < distance) {
                    closest = gameObjectEntry;
                    distance = objectDistance;
                }
            }
        }
        target = closest;
        FindTargetDistance();
        findCoolDown = 2;
    }

    public virtual void FindTargetDistance () { if (target) targetDistance = Vector3.Distance(target.transform.position, transform.position); }

    public virtual Vector3 FindTargetDirection (bool ignoreY) {
        Vector3 dir = default(Vector3);
        if (target) dir = target.transform.position - transform.position; else dir = transform.position;
        if (ignoreY) dir.y = 0;
        return dir;
    }

    /// <summary>
    /// ApplyMove runs before ApplyAttack, so movement uses the previous tick's distance. All timers
    /// count down here even while dead.
    /// </summary>
    public virtual void FixedUpdate () {
        if (life > 0) {
            ApplyMove();
            StartCoroutine(ApplyAttack());
            if (!target) FindClosestEnemy();
            if (target && target.gameObject.CompareTag("Dead")) target = null;
        } else StartCoroutine(ApplyDie());
        if (stunTime > 0) stunTime -= Time.deltaTime;
        if (moveCoolDown > 0) moveCoolDown -= Time.deltaTime;
        if (findCoolDown > 0) findCoolDown -= Time.deltaTime;
        if (damageCoolDown > 0) damageCoolDown -= Time.deltaTime;
        if (attackCoolDown > 0) attackCoolDown -= Time.deltaTime;
        if (attackAttempt > 0) attackAttempt -= Time.deltaTime;
        if (attackBuffer > 0) attackBuffer -= Time.deltaTime;
        // Brings the -1 set by an interrupt up to just above -0.95 within about 0.05 seconds, and
        // then leaves it there.
        if (attackBuffer < -0.95f) attackBuffer += Time.deltaTime;
        if (resistPoint > 0.7f) resistPoint -= Time.deltaTime * 0.02f;
    }

    public virtual bool IsMoving () { return navComponent.velocity.magnitude > 0.1f; }
    public virtual bool IsAttacking () { return attacking; }
    public virtual bool IsDealingDamage () { return attackBuffer > 0 && attackBuffer < 0.1f; }
    /// <summary>
    /// True only during that brief recovery right after an interrupting hit.
    /// </summary>
    public virtual bool IsHurt () { return damageCoolDown > 0.05f && attackBuffer < -0.95f; }
    public virtual bool IsBeingAttacked () { return damageCoolDown > 0; }
    public virtual bool IsDead () { return life <= 0; }
}
