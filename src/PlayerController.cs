/*
 * Runs a player character each frame. While life is positive, Update moves the player, attacks,
 * regenerates mana and life, and picks a target, either by mouse click or as the nearest object
 * tagged "Target"; once life reaches zero it calls ApplyDie instead. FixedUpdate counts down the
 * shared timers (move, find, damage, attack, attack attempt, attack buffer) that gate those
 * actions, and the Is* queries report state derived from them. Stat methods spend points to change
 * this object, the leader's HireController and the PlayerSkill, and store a seven-value stat array
 * in PlayerStats. Start must run first because every other method relies on the components and
 * pooled effects it sets up.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour {

    //basic
    public bool autoMove;
    /// <summary>
    /// At or below zero, Update calls ApplyDie, and ApplyHeal, RegenMana and ApplyDamage return
    /// without doing anything.
    /// </summary>
    public float life            = 200;
    public float maxLife         = 200;
    public float mana            = 100;
    public float maxMana         = 100;
    /// <summary>
    /// Raised by 0.05 per damage point, so 20 points take it from 1 to 2.
    /// </summary>
    public float damageMultiplier= 1;
    /// <summary>
    /// A target within this distance can be attacked. The same value, plus 2 or plus 4, sets the
    /// retargeting and chasing ranges.
    /// </summary>
    public float attackDistance  = 1;
    /// <summary>
    /// Lower means faster. It scales the attack cooldown, the move cooldown and the swing buffer,
    /// and each speed point subtracts 0.01.
    /// </summary>
    public float attackSpeed     = 1;
    public float stunResist      = 0;
    /// <summary>
    /// A hit with knockback pushes the player only when its random roll exceeds this value.
    /// </summary>
    public float knockResist     = 0;
    /// <summary>
    /// Multiplies passive life regeneration. Buff(1) sets it to 3 and Debuff resets it to 1.
    /// </summary>
    private float healSpeed      = 1;
    private float regenSpeed     = 1;
    /// <summary>
    /// A hit whose roll is at or below this value misses. The base 0.04 gives about a 4% miss
    /// chance, and Buff(3) raises that to 0.3.
    /// </summary>
    private float avoidPoint     = 0.04f;
    /// <summary>
    /// Added to by SetManaCost, spent on each attack, and reset to 0 when mana cannot cover it.
    /// </summary>
    public float manaCost        = 0;
    /// <summary>
    /// Unspent points. Each Gain* method needs at least one and consumes it.
    /// </summary>
    public int statPoint         = 0;
    public int speedStat         = 0;
    public int damageStat        = 0;
    public int rangeStat         = 0;
    public int vitalityStat      = 0;
    public int hireStat          = 0;
    public int trapStat          = 0;

    //level
    public int currentID           = 0;
    /// <summary>
    /// The current spawner object, or null after SetLevel(null).
    /// </summary>
    public GameObject currentLevel = null;

    //fx
    public GameObject normalFX    = null;
    public GameObject healFX      = null;
    public GameObject targetFX    = null;
    public GameObject buffHealFX  = null;
    public GameObject buffRegenFX = null;
    public GameObject buffAvoidFX = null;
    /// <summary>
    /// Inactive instances made once in Start and parented to the player. Each effect is shown or
    /// hidden by SetActive, never re-instantiated.
    /// </summary>
    private GameObject poolNormalFX;
    private GameObject poolHealFX;
    private GameObject poolTargetFX;
    private GameObject poolBuffHealFX;
    private GameObject poolBuffRegenFX;
    private GameObject poolBuffAvoidFX;

    //target
    public GameObject leader = null;
    private GameObject skillArea;
    private GameObject label;
    /// <summary>
    /// The object used for attacking and chasing. selectedTarget is the mouse-picked object, and it
    /// becomes target once it is within attackDistance + 2.
    /// </summary>
    private GameObject target;
    private GameObject selectedTarget;
    /// <summary>
    /// Cached distance, refreshed only by FindTargetDistance, so it can lag behind movement between
    /// calls.
    /// </summary>
    private float targetDistance;
    private float selectedDistance;
    /// <summary>
    /// Time left before ApplyAttack checks for an attack again.
    /// </summary>
    private float attackAttempt = 0;
    /// <summary>
    /// Positive while a swing is in progress, and IsDealingDamage reports its last 0.1 s. An
    /// interrupting hit sets it to -1, which FixedUpdate raises to about -0.95.
    /// </summary>
    private float attackBuffer  = 0;
    private float findCoolDown  = 0;
    private float moveCoolDown  = 0;
    private float attackCoolDown= 0;
    /// <summary>
    /// Set to 0.1 s on each accepted hit. While positive, it drops further hits and blocks both
    /// kinds of movement.
    /// </summary>
    private float damageCoolDown= 0;
    private Plane playerPlane;

    //additional-actions
    private float bleedAmount;
    private float bleedTime;
    private float startBleed;
    /// <summary>
    /// A hit interrupts the player when its roll exceeds this value. Each interrupt raises it by
    /// 0.06, from 0.7 up to about 0.94, and FixedUpdate lowers it back toward 0.7.
    /// </summary>
    private float resistPoint   = 0.7f;
    private bool moving         = false;
    private bool attacking      = false;
    private bool comboing       = false;
    private bool bleeding       = false;

    //component
    private SoundController sound;
    private HireController leaderController;
    private PlayerSkill playerSkill;
    private PlayerInfo playerInfo;
    private PlayerStats playerStats;
    private HealthBar healthBar;
    private EnemySpawner currentSpawner;
    private UnityEngine.NavMeshAgent navComponent;

    public virtual void Start (){

        // transform.Find returns null when the named child is missing, so both the Skill and Label
        // children must exist.
        skillArea           = transform.Find("Skill").gameObject;
        label               = transform.Find("Label").gameObject;

        sound               = (SoundController)Camera.main.GetComponent(typeof(SoundController));
        healthBar           = (HealthBar)this.label.GetComponent(typeof(HealthBar));
        // leader must be assigned before Start, because it is dereferenced here and again in
        // ApplyRevive.
        leaderController    = (HireController)leader.GetComponent(typeof(HireController));

        playerSkill         = (PlayerSkill)this.skillArea.GetComponent(typeof(PlayerSkill));
        playerInfo          = (PlayerInfo)this.GetComponent(typeof(PlayerInfo));
        playerStats         = (PlayerStats)this.GetComponent(typeof(PlayerStats));
        navComponent        = (UnityEngine.NavMeshAgent)transform.GetComponent(typeof(UnityEngine.NavMeshAgent));

        //init-fx
        poolNormalFX        = PoolFX(normalFX);
        poolHealFX          = PoolFX(healFX);
        poolTargetFX        = PoolFX(targetFX);
        poolBuffHealFX      = PoolFX(buffHealFX);
        poolBuffRegenFX     = PoolFX(buffRegenFX);
        poolBuffAvoidFX     = PoolFX(buffAvoidFX);
        // Moves the three buff effects to 0.1 above the player's origin in local space, replacing
        // the 1.5 height that PoolFX gave them.
        poolBuffHealFX.transform.position = transform.TransformPoint(0, 0.1f, 0);
        poolBuffRegenFX.transform.position = transform.TransformPoint(0, 0.1f, 0);
        poolBuffAvoidFX.transform.position = transform.TransformPoint(0, 0.1f, 0);
    }

    /// <summary>
    /// Creates an inactive copy parented to the player and places it 1.5 units above the player's
    /// position.
    /// </summary>
    public virtual GameObject PoolFX ( GameObject poolObject ){
        GameObject newObject = Instantiate(poolObject);
        newObject.SetActive(false);
        newObject.transform.SetParent(this.transform);
        newObject.transform.position = transform.position;
        Vector3 p                = newObject.transform.position;
        p.y                      = newObject.transform.position.y + 1.5f;
        newObject.transform.position = p;
        return newObject;
    }

    public virtual void CastFX ( GameObject castObject ){
        castObject.SetActive(true);
    }

    /// <summary>
    /// Copies the saved unspent points first, then LoadStat rebuilds each stat on top of that
    /// total.
    /// </summary>
    public virtual void LoadProgress ( ){
        statPoint = playerStats.statPoint;

        StartCoroutine(LoadStat());
    }

    /// <summary>
    /// For each stat, grants one point and calls the matching Gain method with save false until the
    /// live value reaches the saved one. Each Gain spends the point it was given, so statPoint ends
    /// where LoadProgress set it, and the yield spreads the steps over frames.
    /// </summary>
    public virtual IEnumerator LoadStat ( ){
        int savedStat = playerStats.vitalityStat;
        while(vitalityStat < savedStat){
            statPoint++;
            GainVitality(false);
            yield return null;
        }

        savedStat = playerStats.hireStat;
        while(hireStat < savedStat){
            statPoint++;
            GainHireMastery(false);
            yield return null;
        }

        savedStat = playerStats.trapStat;
        while(trapStat < savedStat){
            statPoint++;
            GainTrapMastery(false);
            yield return null;
        }

        savedStat = playerStats.speedStat;
        while(speedStat < savedStat){
            statPoint++;
            GainSpeed(false);
            yield return null;
        }

        savedStat = playerStats.damageStat;
        while(damageStat < savedStat){
            statPoint++;
            GainDamage(false);
            yield return null;
        }

        savedStat = playerStats.rangeStat;
        while(rangeStat < savedStat){
            statPoint++;
            GainRange(false);
            yield return null;
        }

        // Runs once every stat is replayed. Reviving without teleport refills life and mana to the
        // raised maximums.
        playerSkill.UpdateStatButton();
        playerInfo.UpdateStatButton();
        playerInfo.UpdateHireButton();
        ApplyRevive(false);
        leaderController.ApplyRevive(false);
    }

    /// <summary>
    /// The first call ever shows instruction 3 and sets a flag so it is not shown again. The sum is
    /// truncated, so 3 points plus an amount of 1.7 gives 4.
    /// </summary>
    public virtual void GainStat ( float amount ){
        if(playerStats.firstStat == 0){
            playerStats.firstStat = 1;
            playerInfo.ShowInstruction(3);
        }
        statPoint = (int)(statPoint + amount);
        // The array order (points, speed, damage, range, vitality, hire, trap) matches the one
        // used in every Gain method.
        int[] newStat       = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
        StartCoroutine(playerInfo.StatRefill());
        playerStats.UpdateStat(newStat);
        playerSkill.UpdateStatButton();
    }

    /// <summary>
    /// Each point adds 16 max life and 8 max mana, up to 20 points, for 520 and 260 from the
    /// defaults. Current life is left unchanged. With save false, as in LoadStat, nothing is
    /// stored.
    /// </summary>
    public virtual void GainVitality ( bool save ){ 
        if(statPoint >= 1 && vitalityStat < 20){ 
            maxLife         += 16f;
            maxMana         += 8f;
            statPoint--;
            vitalityStat++;

            if(save){
                int[] newStat   = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    /// <summary>
    /// Each point lowers the leader's hireInterval by 1, adds 0.25 hire slot and 0.05 multiplier,
    /// and recomputes curMaxLife as maxLife times the multiplier.
    /// </summary>
    public virtual void GainHireMastery ( bool save ){ 
        if(statPoint >= 1 && hireStat < 20){
            leaderController.hireInterval--;
            leaderController.hireSlot      += 0.25f;
            leaderController.hireMultiplier+= 0.05f;
            leaderController.curMaxLife     = leaderController.maxLife * leaderController.hireMultiplier;
            statPoint--;
            hireStat++;

            // The hire button is refreshed even when save is false.
            playerInfo.UpdateHireButton();
            if(save){
                int[] newStat   = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    public virtual void GainTrapMastery ( bool save ){ 
        if(statPoint >= 1 && trapStat < 20){ 
            // Each point lowers the trap cooldown by 1 and adds 0.1 to the trap multiplier.
            playerSkill.trapCoolDown--;
            playerSkill.trapMultiplier += 0.1f;
            statPoint--;
            trapStat++;

            if(save){
                int[] newStat   = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    public virtual void GainSpeed ( bool save ){
        if(statPoint >= 1 && speedStat < 20){
            // After 20 points attackSpeed is 0.8, so the attack cooldown drops from 0.3 s to 0.24
            // s.
            attackSpeed  -= 0.01f;
            statPoint--;
            speedStat++;

            if(save){
                int[] newStat  = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    public virtual void GainDamage ( bool save ){
        if(statPoint >= 1 && damageStat < 20){
            damageMultiplier  = damageMultiplier+0.05f;
            statPoint--;
            damageStat++;

            if(save){
                int[] newStat  = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    public virtual void GainRange ( bool save ){ 
        // Each point adds 0.05 to the skill sphere's radius and moves its center 0.05 forward on
        // z, so the area grows in front of the player. attackDistance gains 0.1 per point,
        // reaching 3 at 20 points.
        SphereCollider skillRange   = (SphereCollider)this.skillArea.transform.GetComponent(typeof(SphereCollider));
        if(statPoint >= 1 && rangeStat < 20){
            skillRange.radius     += 0.05f;
            Vector3 p             = skillRange.center;
            p.z                   = skillRange.center.z + 0.05f;
            skillRange.center     = p;
            attackDistance        = attackDistance + 0.1f;
            statPoint--;
            rangeStat++;

            if(save){
                int[] newStat   = new int[]{statPoint, speedStat, damageStat, rangeStat, vitalityStat, hireStat, trapStat};
                playerStats.UpdateStat(newStat);
                playerSkill.UpdateStatButton();
                StartCoroutine(playerInfo.StatUnfill());
            }
        }
    }

    /// <summary>
    /// Mode 1 triples life regeneration, mode 2 triples mana regeneration and mode 3 raises the
    /// miss chance to 0.3. Other values do nothing, and buffs of different modes stay active
    /// together until Debuff.
    /// </summary>
    public virtual void Buff ( int mode ){
        if(mode == 1){
            healSpeed   = 3;
            poolBuffHealFX.SetActive(true);
        }else if(mode == 2){
            regenSpeed  = 3;
            poolBuffRegenFX.SetActive(true);
        }else if(mode == 3){
            avoidPoint  = 0.3f;
            poolBuffAvoidFX.SetActive(true);
        }
    }

    public virtual void Debuff ( ){
        healSpeed   = 1;
        regenSpeed  = 1;
        avoidPoint  = 0.04f;
        poolBuffHealFX.SetActive(false);
        poolBuffRegenFX.SetActive(false);
        poolBuffAvoidFX.SetActive(false);
    }

    public virtual void Teleport ( Vector3 pos ){       
        // The player lands 1.5 units along negative x from the given point. Warp relocates the
        // agent directly, without a path.
        pos.x = pos.x - 1.5f;
        navComponent.Warp(pos);
    }

    public virtual void RegenMana ( float amount ){
        if(life <= 0)return;
        // amount is a percentage of maxMana, so 10 with maxMana 100 adds 10. The next line clamps
        // any overshoot.
        if(mana < maxMana) mana = mana + (amount/100)*maxMana;
        if(mana > maxMana) mana = maxMana;
    }

    public virtual void SpendMana ( float amount ){
        // If mana is short, nothing is spent.
        if(mana >= amount)mana = mana - amount;
    }

    /// <summary>
    /// amount is a percentage of maxLife. The heal effect plays even at full life, but not when
    /// dead.
    /// </summary>
    public virtual void ApplyHeal ( float amount ){
        if(life <= 0)return;
        if(life < maxLife) life = life  + (amount/100)*maxLife;
        if(life > maxLife) life = maxLife;
        CastFX(poolHealFX);
    }

    /// <summary>
    /// damageInfo slots: [0] attacker, [1] base damage, [4] bleed duration, [5] bleed per second,
    /// [6] knockback. One roll decides interrupt, miss and knockback. For example, a roll of 0.75
    /// with resistPoint 0.7 interrupts and raises resistPoint to 0.76, then hits because 0.75 &gt;
    /// 0.04.
    /// </summary>
    public virtual IEnumerator ApplyDamage ( object[] damageInfo ){
        if(life <= 0 || damageCoolDown > 0)yield break;
        // Any call within the next 0.1 s is ignored entirely.
        damageCoolDown     = 0.1f;

        GameObject attacker = damageInfo[0] as GameObject;
        // The attacker's position is flattened to the player's height so the knockback rotation
        // stays horizontal.
        Vector3 relativeAttackerPosition = new Vector3(attacker.transform.position.x, transform.position.y, attacker.transform.position.z); 
        Vector3 attackerDirection        = relativeAttackerPosition - transform.position;

        float attackDamage   = System.Convert.ToSingle(damageInfo[1]);
        // The dealt damage ranges from 80% to 120% of the base.
        float receivedDamage = attackDamage  * Random.Range(0.8f, 1.2f);
        float knockbackAmount= System.Convert.ToSingle(damageInfo[6]);
        float interruptPoint = Random.value;
        float startKnockback = Time.time;

        if(interruptPoint > resistPoint){
            if(resistPoint < 0.94f) resistPoint  = resistPoint + 0.06f;

            // While Fire1 is held, ApplyMove caps this at 0.15. Setting attackBuffer to -1 cancels
            // the swing and lets IsHurt report the stagger.
            moveCoolDown     = 0.3f;
            attackCoolDown   = 0.5f;
            attackBuffer     = -1f;
        }

        if(interruptPoint > avoidPoint){
            if(receivedDamage != 0)healthBar.ShowDamage(Mathf.Round(receivedDamage).ToString());
            healthBar.UpdateBar();
            StartCoroutine(sound.DamageHuman());
            CastFX(poolNormalFX);
            life = life - receivedDamage;

            // A nonzero duration replaces bleedTime before the bleed coroutine reads it.
            if(System.Convert.ToSingle(damageInfo[4]) != 0){
                bleedTime       = System.Convert.ToSingle(damageInfo[4]);
                StartCoroutine(ApplyBleed(System.Convert.ToSingle(damageInfo[5])));
            }
            // The player faces the attacker, then slides backward along local -z at
            // knockbackAmount units per second for knockbackAmount × 0.04 s. A knockback of 5
            // gives 0.2 s, about 1 unit.
            if(knockbackAmount != 0 && interruptPoint > knockResist){
                transform.rotation = Quaternion.LookRotation(attackerDirection);
                while(Time.time <= startKnockback + knockbackAmount * 0.04f){
                    transform.Translate(0, 0, -knockbackAmount * Time.deltaTime);
                    yield return null;
                } 
            }
        }else{
            healthBar.ShowDamage("Miss");
        }
    }

    /// <summary>
    /// The start time and amount are refreshed on every call, so a new bleed during an active one
    /// extends and retunes the running loop instead of starting a second one.
    /// </summary>
    public virtual IEnumerator ApplyBleed ( float amount ){
        startBleed          = Time.time;
        bleedAmount         = amount;
        if(bleeding)yield break;
        bleeding            = true;

        // Starting 0.1 s back makes the first bleed number appear after 0.4 s; later numbers
        // appear every 0.5 s and show half the per-second amount.
        float currentTime   = Time.time - 0.1f;
        while(bleeding == true && Time.time <= startBleed + bleedTime){
            // Life can pass below zero here, and Update then calls ApplyDie, which clears bleeding
            // and ends this loop.
            if(life > 0)life = life - Time.deltaTime * bleedAmount;
            if(Time.time > currentTime + 0.5f){
                currentTime = Time.time;
                healthBar.ShowDamage(Mathf.Round(bleedAmount/2).ToString());
            }
            yield return null;
        }
        bleeding            = false;
    }

    /// <summary>
    /// With Fire1 held, the player steers straight toward the mouse point on a horizontal plane
    /// through itself. Otherwise the nav agent paths toward target, recomputing on a cooldown.
    /// </summary>
    public virtual void ApplyMove ( ){
        if(IsControllingMove()){
            playerPlane       = new Plane(new Vector3(0,1,0), transform.position);
            Ray ray           = Camera.main.ScreenPointToRay(Input.mousePosition);
            float hitdist     = 0.0f;
            Vector3 targetPoint;
            Vector3 moveDir;

            // Caps the delay from interrupts or attacks at 0.15 s while steering by hand.
            if(moveCoolDown >  0.15f)moveCoolDown = 0.15f;               
            if(damageCoolDown <= 0 && moveCoolDown <= 0 && playerPlane.Raycast(ray, out hitdist)){
                
                targetPoint      = ray.GetPoint(hitdist);
                moveDir          = new Vector3(targetPoint.x, transform.position.y, targetPoint.z) - transform.position;
                moveDir.Normalize();
                // Stopping the agent and calling Move shifts the player by speed × deltaTime,
                // ignoring any path.
                moveDir          = moveDir * Time.deltaTime * navComponent.speed;
                navComponent.Stop();
                navComponent.Move(moveDir);
                this.moving      = true;
                if(moveDir       != Vector3.zero)transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveDir), Time.deltaTime * 10);       
            }
        }else if(moveCoolDown <= 0){
            
            // The repath interval depends on distance: 0.15 s in range, 0.3 s within 4 more units,
            // 0.6 s beyond that. With attackDistance 1, a target at 3.5 gives 0.3 s.
            if(targetDistance <= attackDistance)moveCoolDown = 0.15f;
            else if(targetDistance <= attackDistance + 4)moveCoolDown = 0.3f;
            else moveCoolDown = 0.6f;

            // With a selection, the player chases target at any distance beyond attack range.
            // Without one, it chases only when autoMove is on and target is within attackDistance
            // + 4.
            if(selectedTarget && target && targetDistance > attackDistance && damageCoolDown <= 0){
                navComponent.Resume();
                navComponent.SetDestination(target.transform.position);
            }else if(target && targetDistance <= attackDistance + 4 && targetDistance > attackDistance && damageCoolDown <= 0 && autoMove){
                navComponent.Resume();
                navComponent.SetDestination(target.transform.position);
            }else{
                navComponent.Stop();
                this.moving = false;
            }
        }else this.moving = false;


        // Holding attackCoolDown at 0.15 while moving means an attack can start only 0.15 s after
        // stopping. A step sound coroutine starts each frame the player moves.
        if(IsMoving()){
            attackCoolDown   = 0.15f;
            StartCoroutine(sound.PlayerStep());
        }
    }

    /// <summary>
    /// Runs only when attackAttempt has expired. Out of range, it waits 0.3 s when within
    /// attackDistance + 4 and 0.6 s otherwise before checking again.
    /// </summary>
    public virtual void ApplyAttack ( ){
        if(attackAttempt <= 0){
            FindTargetDistance();
            if(target && targetDistance <= attackDistance){
                if(attackCoolDown <= 0 && mana >= manaCost && !IsControllingMove()){

                    // A combo sets the buffer to 0.1, so it is inside the damage window after the
                    // first FixedUpdate.
                    if(playerSkill.Comboing()){
                        comboing         = true;
                        attackBuffer     = 0.1f;
                        StartCoroutine(sound.SkillCombo(0));
                    }else{ 
                        attacking        = true;
                        // With attackSpeed 1 this gives 0.1 + 0.24 = 0.34, so IsDealingDamage
                        // turns true about 0.24 s into the swing.
                        attackBuffer     = attackSpeed*0.1f+(0.32f-attackSpeed*0.08f);
                        StartCoroutine(sound.AttackSword(0.2f));
                    }

                    attackCoolDown       = attackSpeed*0.3f;
                    moveCoolDown         = attackSpeed*0.2f;
                    SpendMana(manaCost);
                    transform.rotation   = Quaternion.LookRotation(FindTargetDirection(true));
                }else{
                    // When an attack is not allowed, this waits for the remaining attack cooldown
                    // before checking again.
                    comboing             = false;
                    attacking            = false;
                    attackAttempt        = attackCoolDown;
                }

                // Checked on every in-range check. It turns the skill off and clears its cost so
                // plain attacks can go on.
                if(manaCost > mana){
                    StartCoroutine(playerInfo.ShowMessage("Not enough Mana!"));
                    playerSkill.SetSkillOff();
                    manaCost = 0;
                }
            }
            else if(target && targetDistance <= attackDistance + 4)attackAttempt = 0.3f;
            else attackAttempt = 0.6f; 
        }else{
            comboing                 = false;
            attacking                = false;
        }
    }

    /// <summary>
    /// Restores the Player tag, fills life and mana, and clears target. With teleport, the player
    /// moves beside the leader, and if a level is active its spawner is ended with -2.
    /// </summary>
    public virtual void ApplyRevive ( bool teleport ){
        gameObject.tag     = "Player";
        life               = maxLife;
        mana               = maxMana;
        target             = null;

        Vector3 p          = leader.transform.position;

        if(teleport)Teleport(p);
        if(teleport && currentLevel)StartCoroutine(currentSpawner.EndSpawner(-2));
        // Hiring is re-enabled only once the leader's hire cooldown has run out.
        if(leaderController.hireCoolDown <= 0)playerInfo.EnableHire();
    }

    public virtual void ApplyDie ( ){
        // Update calls this every frame while life is at or below zero. The Dead tag makes the
        // body below run once per death.
        if(gameObject.CompareTag("Dead"))return;
        gameObject.tag       = "Dead";
        life                 = 0;
        attackBuffer         = 0;
        attacking            = false;
        // Clearing bleeding stops the ApplyBleed loop on its next frame.
        bleeding             = false;

        sound.PlayerDie();
        navComponent.Stop();
        StartCoroutine(playerInfo.ShowMessage("You are dead!"));
        playerInfo.ShowReviveMenu();
        playerInfo.DisableHire();
    }

    public virtual void SetManaCost ( float amount ){
        // Adds to the existing cost, so a negative amount lowers it.
        manaCost         = manaCost + amount;
    }

    public virtual void SetLevel ( GameObject spawner ){
        currentLevel     = spawner;
        // A null spawner clears currentLevel but keeps the previous currentSpawner and currentID.
        if(!spawner)return;
        currentSpawner   = (EnemySpawner)currentLevel.GetComponent(typeof(EnemySpawner));
        currentID        = currentSpawner.spawnerID;
    }

    public virtual void SelectEnemy ( ){
        Ray ray                = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit         = new RaycastHit();
        // 1 << 8 limits the 30-unit ray to layer 8. A miss keeps the previous selection.
        LayerMask selectLayer  = 1 << 8;

        if(Physics.Raycast(ray, out hit ,30, selectLayer))selectedTarget = hit.transform.gameObject;

        if(selectedTarget){

            poolTargetFX.transform.SetParent(selectedTarget.transform);
            poolTargetFX.transform.position = selectedTarget.transform.TransformPoint(0, 0.1f, 0);
            poolTargetFX.SetActive(true);
        }
        FindTargetDistance();
    }

    public virtual void FindClosestEnemy ( ){
        // Runs at most once per second. With no "Target" objects found, target becomes null.
        if(findCoolDown > 0)return;
        GameObject[] gameObjects = null;
        GameObject closest       = null;
        float distance           = Mathf.Infinity;
        Vector3 position         = transform.position;

        gameObjects        = GameObject.FindGameObjectsWithTag("Target");

        if(gameObjects != null){
            foreach (GameObject go in gameObjects){
                Vector3 diff  = go.transform.position - position;
                // Squared distances give the same ordering as real distances, without a square
                // root.
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance){
                    closest   = go;
                    distance  = curDistance;
                }
            }
        }

        target = closest;
        if (target){

            poolTargetFX.transform.SetParent(target.transform);
            poolTargetFX.transform.position = target.transform.TransformPoint(0, 0.1f, 0);
            poolTargetFX.SetActive(true);
        }
        FindTargetDistance();
        findCoolDown     = 1;
    }

    public virtual void FindTargetDistance ( ){
        // A null target or selection keeps its previous cached distance.
        if(target)targetDistance        = Vector3.Distance(target.transform.position, transform.position);
        if(selectedTarget)selectedDistance       = Vector3.Distance(selectedTarget.transform.position, transform.position);
    }

    /// <summary>
    /// Falls back to the player's forward direction when there is no target. ignoreY flattens the
    /// result for LookRotation.
    /// </summary>
    public virtual Vector3 FindTargetDirection ( bool ignoreY ){
        Vector3 dirTarget               = new Vector3();

        if (target)dirTarget            = target.transform.position - transform.position;
        else dirTarget                  = transform.TransformDirection(0, 0, 1);

        if(ignoreY)dirTarget.y          = 0;
        return dirTarget;
    }

    public virtual Vector3 FindSelectedDirection ( ){
        Vector3 dirTarget                = new Vector3();

        // Unlike the fallback, this direction keeps its vertical component.
        if(selectedTarget)dirTarget      = selectedTarget.transform.position - transform.position;
        else dirTarget                   = FindTargetDirection(true);
        return dirTarget;
    }

    public virtual void Update ( ){
        if(life > 0){

            ApplyMove();
            ApplyAttack();

            // Regeneration is 1% of the maximum per second times the speed, so maxLife 200 heals 2
            // per second, or 6 when buffed.
            if(mana < maxMana)mana += Time.deltaTime * (maxMana / 100) * regenSpeed;
            if(life < maxLife)life += Time.deltaTime * (maxLife / 100) * healSpeed;

            // Holding Fire1 picks by mouse. Otherwise the nearest enemy is sought when nothing is
            // selected and target is missing or beyond attackDistance + 2. A close enough
            // selection becomes target.
            if(IsControllingAttack())SelectEnemy();
            else if(!selectedTarget && (!target || targetDistance > attackDistance + 2))FindClosestEnemy();
            else if(selectedTarget && selectedDistance <= attackDistance + 2)target = selectedTarget;

            // A dead target falls back to the selection, which may be null, and a dead selection
            // is cleared.
            if(target && target.gameObject.CompareTag("Dead"))target = selectedTarget;
            if(selectedTarget && selectedTarget.gameObject.CompareTag("Dead"))selectedTarget = null;
            
        }else ApplyDie();
    }

    /// <summary>
    /// Timers can go slightly below zero, which is why every check uses &lt;= 0 or &gt; 0.
    /// </summary>
    public virtual void FixedUpdate ( ){
        if(moveCoolDown > 0)moveCoolDown        = moveCoolDown - Time.deltaTime;
        if(findCoolDown > 0)findCoolDown        = findCoolDown - Time.deltaTime;
        if(damageCoolDown > 0)damageCoolDown    = damageCoolDown - Time.deltaTime;
        if(attackCoolDown > 0)attackCoolDown    = attackCoolDown - Time.deltaTime;
        if(attackAttempt > 0)attackAttempt      = attackAttempt - Time.deltaTime;

        if(attackBuffer > 0)attackBuffer        = attackBuffer - Time.deltaTime;
        // A negative attackBuffer climbs only to about -0.95, where IsHurt stops reporting the
        // stagger.
        if(attackBuffer < -0.95f)attackBuffer   = attackBuffer + Time.deltaTime;

        // At 0.02 per second, resistPoint falls from 0.94 back to 0.7 in about 12 s.
        if(resistPoint > 0.7f)resistPoint       = resistPoint - (Time.deltaTime * 0.02f);
    }

    public virtual bool IsControllingAttack ( ){
        // Both control checks read Fire1, so holding it selects, steers and blocks starting an
        // attack at the same time.
        return Input.GetButton("Fire1");
    }

    public virtual bool IsControllingMove ( ){
        return Input.GetButton("Fire1");
    }

    public virtual bool IsMoving ( ){
        return this.moving || navComponent.velocity.magnitude > 0.1f;
    }

    public virtual bool IsAttacking ( ){
        return this.attacking;
    }

    public virtual bool IsComboing ( ){
        return this.comboing;
    }

    public virtual bool IsDealingDamage ( ){
        return attackBuffer > 0 && attackBuffer < 0.1f;
    }

    public virtual bool IsHurt ( ){
        // True for about the first 0.05 s after an interrupting hit, since damageCoolDown starts
        // at 0.1.
        return damageCoolDown > 0.05f && attackBuffer < -0.95f;
    }

    public virtual bool IsBeingAttacked ( ){
        return damageCoolDown > 0;
    }

    public virtual bool IsDead ( ){
        return life <= 0;
    }


}
