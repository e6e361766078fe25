/*
 * Runs a pet that follows a target, by default the player, and attacks when near. FixedUpdate
 * calls ApplyMove and then ApplyAttack, then counts every timer down by the fixed step. These
 * timers decide when it moves, attacks, deals damage, and can be hurt. The IsX methods turn timer
 * values into states that animation and other scripts read. When life reaches zero, ApplyDie
 * retags the pet Dead and hides it after two seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using Random=UnityEngine.Random;

[Serializable]
public class PetController : MonoBehaviour
{
    public float life;
    public float maxLife;
    public float attackDistance;
    public float attackSpeed;
    private GameObject skillArea;
    private GameObject leader;
    private GameObject player;
    private GameObject label;
    private GameObject target;
    private float targetDistance;
    private float attackAttempt;
    private float attackBuffer;
    private float findCoolDown;
    private float moveCoolDown;
    private float attackCoolDown;
    private float damageCoolDown;
    private float currentInterval;
    private bool attacking;
    private PlayerController playerController;
    private PlayerInfo playerInfo;
    private HireSkill hireSkill;
    private HealthBar healthBar;
    private UnityEngine.NavMeshAgent navComponent;
    public PetController()
    {
        life = 200;
        maxLife = 200;
        attackDistance = 1;
        attackSpeed = 1;
    }
    public virtual void Awake()
    {
        player = GameObject.FindWithTag("Player");
        skillArea = transform.Find("Skill").gameObject;
        label = transform.Find("Label").gameObject;
        healthBar = ((HealthBar)label.GetComponent(typeof(HealthBar)));
        playerController = ((PlayerController)player.GetComponent(typeof(PlayerController)));
        playerInfo = ((PlayerInfo)player.GetComponent(typeof(PlayerInfo)));
        hireSkill = ((HireSkill)skillArea.GetComponent(typeof(HireSkill)));
        navComponent = ((UnityEngine.NavMeshAgent)transform.GetComponent(typeof(UnityEngine.NavMeshAgent)));
        target = player;
    }
    public virtual void ApplyHeal(float amount)
    {
        // Heals by a percent of maxLife: amount 10 with maxLife 200 adds 20, and the result is
        // capped at maxLife.
        if (life < maxLife) life += (amount / 100 * maxLife);
        if (life > maxLife) life = maxLife;
    }
    public virtual void ApplyDamage(float damage)
    {
        if (!IsDead() && damageCoolDown <= 0)
        {
            // A 0.1-second guard makes hits that come faster than that do nothing.
            damageCoolDown = .1f;
            var random = Random.value;
            // Damage varies by ±20%: 50 becomes anything from 40 to 60.
            var penetrate = damage * Random.Range(.8f, 1.2f);
            // One roll drives both checks. Above 0.7 the pet is staggered, and attackBuffer of -1
            // marks it hurt. At 0.08 or below it is a miss and takes no damage.
            if (random > .7f)
            {
                moveCoolDown = .3f;
                attackCoolDown = .5f;
                attackBuffer = -1;
            }
            if (random > .08f)
            {
                healthBar.ShowDamage(Mathf.Round(penetrate).ToString());
                life -= penetrate;
                healthBar.UpdateBar();
            }
            else healthBar.ShowDamage("Miss");
        }
    }
    public virtual void ApplyMove()
    {
        if (moveCoolDown <= 0)
        {
            FindTargetDistance();
            // Nearer targets are checked more often. With attackDistance 1, a distance of 0.5
            // waits 0.3 s, 2.5 waits 0.6 s, and 5 waits 2 s.
            if (targetDistance < attackDistance) moveCoolDown = .3f;
            else if (targetDistance < attackDistance * 3) moveCoolDown = .6f;
            else moveCoolDown = 2;
            // The pet holds still within attack range and while it is still reacting to a hit.
            if (target && targetDistance > attackDistance && damageCoolDown <= 0)
            {
                navComponent.Resume();
                navComponent.SetDestination(target.transform.position);
            }
            else navComponent.Stop();
        }
    }
    public virtual void ApplyAttack()
    {
        if (attackAttempt <= 0)
        {
            if (target && targetDistance <= attackDistance)
            {
                if (attackCoolDown <= 0)
                {
                    attacking = true;
                    var direction = target.transform.position - transform.position;
                    // With attackSpeed 1, the next attack waits 0.3 s and movement 0.2 s. The
                    // buffer of 0.15 opens a damage window from 0.1 down to 0 after 0.05 s.
                    attackCoolDown = attackSpeed * .3f;
                    moveCoolDown = attackSpeed * .2f;
                    direction.y = 0;
                    transform.rotation = Quaternion.LookRotation(direction);
                    attackBuffer = attackSpeed * .1f + .05f;
                }
                else
                {
                    attacking = false;
                    // The retry waits exactly as long as the remaining cooldown.
                    attackAttempt = attackCoolDown;
                }
            }
            else if (target && targetDistance <= attackDistance * 2) attackAttempt = .3f;
            else attackAttempt = 1.2f;
        }
        else attacking = false;
    }
    public virtual void ApplyRevive()
    {
        gameObject.tag = "Hire";
        life = maxLife;
        healthBar.UpdateBar();
        moveCoolDown = 2;
    }
    public virtual IEnumerator ApplyDie()
    {
        // FixedUpdate calls this every step while dead; the tag check limits the reset to the
        // first call.
        if (!gameObject.CompareTag("Dead"))
        {
            life = 0;
            navComponent.Stop();
            gameObject.tag = "Dead";
        }
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }
    public virtual void FindTargetDistance()
    {
        if (target) targetDistance = Vector3.Distance(target.transform.position, transform.position);
    }
    public virtual void FixedUpdate()
    {
        if (!IsDead())
        {
            ApplyMove();
            ApplyAttack();
            // Regenerates one life per second while alive and below max.
            if (life < maxLife) life += Time.deltaTime;
        }
        else StartCoroutine(ApplyDie());
        if (moveCoolDown > 0) moveCoolDown -= Time.deltaTime;
        if (findCoolDown > 0) findCoolDown -= Time.deltaTime;
        if (damageCoolDown > 0) damageCoolDown -= Time.deltaTime;
        if (attackCoolDown > 0) attackCoolDown -= Time.deltaTime;
        if (attackAttempt > 0) attackAttempt -= Time.deltaTime;
        if (attackBuffer > 0) attackBuffer -= Time.deltaTime;
        // Moves the hurt marker from -1 back above -0.95 over about 0.05 s, which ends IsHurt.
        if (attackBuffer < -.95f) attackBuffer += Time.deltaTime;
    }
    public virtual bool IsMoving()
    {
        return navComponent.velocity.magnitude > .1f;
    }
    public virtual bool IsAttacking()
    {
        return attacking;
    }
    public virtual bool IsDealingDamage()
    {
        // True only in the last 0.1 s of the buffer countdown set by ApplyAttack.
        return attackBuffer > 0 && attackBuffer < .1f;
    }
    public virtual bool IsHurt()
    {
        return damageCoolDown > .05f && attackBuffer < -.95f;
    }
    public virtual bool IsBeingAttacked()
    {
        return damageCoolDown > 0;
    }
    public virtual bool IsDead()
    {
        return life <= 0;
    }
}
