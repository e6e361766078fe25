/*
 * Gives a hireling's melee and skill attacks their damage and effects, from a trigger volume under
 * the hireling. Awake takes the parent object as the attacker and makes one hidden copy of each
 * effect or skill prefab under the tagged pool object. OnEnable builds the damage payload from
 * those references. OnTriggerStay hits enemies only while the parent's HireController reports a
 * damage window. RangeAttack and AreaHeal move and show the single pooled skill copy, so each new
 * cast takes over the same object.
 */
using System;
using UnityEngine;

[Serializable]
public class HireSkill : MonoBehaviour
{
    public GameObject rangeSkill;
    public GameObject rangeFX;
    public GameObject attackFX;
    public float rangeSpeed;
    public float stunTime;
    public float stunChance;
    public float kbAmount;
    private object[] damageInfo;
    private GameObject hire;
    private GameObject itemPool;
    private GameObject poolSkill;
    private GameObject poolSkillFX;
    private GameObject poolAttackFX;
    private ParticleSystem poolAttackPS;
    private HireController hireController;
    private EnemyController enemyController;
    private AutoSkill autoSkill;
    private SphereCollider sphereCollider;
    public virtual void Awake()
    {
        itemPool = GameObject.FindWithTag("Pool");
        // The component must sit on a child of the hireling, since the attacker and its
        // HireController come from the parent.
        hire = transform.parent.gameObject;
        hireController = ((HireController)hire.GetComponent(typeof(HireController)));
        sphereCollider = ((SphereCollider)GetComponent(typeof(SphereCollider)));
        if (attackFX)
        {
            poolAttackFX = PoolObject(attackFX);
            poolAttackPS = ((ParticleSystem)poolAttackFX.GetComponent(typeof(ParticleSystem)));
        }
        if (rangeFX) poolSkillFX = PoolObject(rangeFX);
        if (rangeSkill)
        {
            poolSkill = PoolObject(rangeSkill);
            // SetAttacker is called once here, because this one pooled copy is reused for every
            // cast.
            autoSkill = ((AutoSkill)poolSkill.GetComponent(typeof(AutoSkill)));
            autoSkill.SetAttacker(hire);
        }
    }
    public virtual void OnEnable()
    {
        // Built on enable, so a later hireMultiplier change only applies after the object is
        // enabled again. Damage is 15 times the multiplier: a multiplier of 2 gives 30.
        damageInfo = new object[] { hire, 15 * hireController.hireMultiplier, stunTime, stunChance, 0, 0, kbAmount, 0 };
    }
    public virtual GameObject PoolObject(GameObject poolObject)
    {
        GameObject pooledObject = GameObject.Instantiate(poolObject);
        pooledObject.SetActive(false);
        pooledObject.transform.SetParent(itemPool.transform);
        return pooledObject;
    }
    public virtual void OnTriggerStay(Collider collision)
    {
        // Only colliders on layer 8 count. A target that is dead or already being hit gets no new
        // damage, though the hit effect still plays.
        if (collision.gameObject.layer == 8 && hireController.IsDealingDamage())
        {
            enemyController = ((EnemyController)collision.gameObject.GetComponent(typeof(EnemyController)));
            if (!enemyController.IsDead() && !enemyController.IsBeingAttacked()) StartCoroutine(enemyController.ApplyDamage(damageInfo));
            if (attackFX)
            {
                // The effect sits one unit up and half the collider radius forward, and its
                // particle size is also half the radius: radius 2 gives z 1 and size 1.
                poolAttackFX.transform.position = transform.TransformPoint(0, 1, sphereCollider.radius / 2);
                poolAttackFX.transform.rotation = transform.rotation;
                poolAttackPS.startSize = sphereCollider.radius / 2;
                poolAttackFX.SetActive(true);
            }
        }
    }
    public virtual void RangeAttack(Vector3 direction)
    {
        // The projectile starts one unit up and half a unit behind this object, then faces the
        // given direction.
        poolSkill.transform.position = transform.TransformPoint(0, 1, -.5f);
        poolSkill.transform.rotation = Quaternion.LookRotation(direction);
        autoSkill.SetSkillMultiplier(hireController.hireMultiplier);
        autoSkill.SetRangeSpeed(rangeSpeed);
        poolSkill.SetActive(true);
        if (poolSkillFX)
        {
            poolSkillFX.transform.position = poolSkill.transform.position;
            poolSkillFX.transform.rotation = poolSkill.transform.rotation;
            // Parented to the projectile, so the effect moves with it after launch.
            poolSkillFX.transform.SetParent(poolSkill.transform);
            poolSkillFX.SetActive(true);
        }
    }
    public virtual void AreaHeal()
    {
        poolSkill.transform.position = transform.TransformPoint(0, 1, 0);
        // Scale is reset before showing, in case the pooled copy was left at another scale.
        poolSkill.transform.localScale = new Vector3(1, 1, 1);
        autoSkill.SetSkillMultiplier(hireController.hireMultiplier);
        poolSkill.SetActive(true);
        if (poolSkillFX)
        {
            poolSkillFX.transform.position = transform.TransformPoint(0, 2, 0);
            poolSkillFX.SetActive(true);
        }
    }
}
