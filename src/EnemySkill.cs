/*
 * Gives an enemy a melee hit zone, plus an optional pooled ranged or poison skill. Awake finds the
 * player, the parent enemy and the pool, then creates one inactive copy of each assigned prefab
 * under the pool. OnEnable builds the damage array from the enemy's multipliers, and OnTriggerStay
 * applies it to layer-9 targets while the enemy is dealing damage. RangeAttack and PoisonAttack
 * move and activate the single pooled skill object. Awake must run before the others, since they
 * use the controllers and pooled objects it sets.
 */
using System;
using UnityEngine;
[Serializable]
public class EnemySkill : MonoBehaviour
{
	public GameObject rangeSkill;
	public GameObject rangeFX;
	public GameObject attackFX;
	public float rangeSpeed;
	public float kbAmount;
	private object[] damageInfo;
	private GameObject player;
	private GameObject enemy;
	private GameObject itemPool;
	private GameObject poolSkill;
	private GameObject poolSkillFX;
	private GameObject poolAttackFX;
	private ParticleSystem poolAttackPS;
	private PlayerController playerController;
	private EnemyController enemyController;
	private HireController hireController;
	private AutoSkill autoSkill;
	private SphereCollider sphereCollider;


	public EnemySkill()
	{
		this.rangeSpeed = 1f;
	}

	public virtual void Awake()
	{
		this.itemPool = GameObject.FindWithTag("Pool");
		this.player = GameObject.FindWithTag("Player");
		this.playerController = ((PlayerController)this.player.GetComponent(typeof(PlayerController)));
		// This component must sit on a child of the enemy, because the EnemyController is read
		// from its parent.
		this.enemy = this.transform.parent.gameObject;
		this.enemyController = ((EnemyController)this.enemy.GetComponent(typeof(EnemyController)));
		this.sphereCollider = ((SphereCollider)this.GetComponent(typeof(SphereCollider)));
		if (this.attackFX)
		{
			this.poolAttackFX = this.PoolObject(this.attackFX);
			this.poolAttackPS = ((ParticleSystem)this.poolAttackFX.GetComponent(typeof(ParticleSystem)));
		}
		if (this.rangeFX)
			this.poolSkillFX = this.PoolObject(this.rangeFX);
		if (this.rangeSkill)
		{
			this.poolSkill = this.PoolObject(this.rangeSkill);
			this.autoSkill = ((AutoSkill)this.poolSkill.GetComponent(typeof(AutoSkill)));
			// The skill object is created only once, so setting its attacker here covers every
			// later activation.
			this.autoSkill.SetAttacker(this.enemy);
		}
	}

	public virtual void OnEnable()
	{
		this.damageInfo = new object[7];
		this.damageInfo[0] = this.enemy;
		// For example, damageMultiplier 1.5 and levelMultiplier 3 give 10 × 1.5 × ((3 + 1) / 2) =
		// 30.
		this.damageInfo[1] = 10f * this.enemyController.damageMultiplier * ((this.enemyController.levelMultiplier + 1) / 2);
		this.damageInfo[2] = 0;
		this.damageInfo[3] = 0;
		this.damageInfo[4] = 0;
		this.damageInfo[5] = 0;
		this.damageInfo[6] = kbAmount;
	}

	public virtual GameObject PoolObject(GameObject poolObject)
	{
		GameObject pooledObject = GameObject.Instantiate(poolObject);
		pooledObject.SetActive(false);
		pooledObject.transform.SetParent(this.itemPool.transform);
		return pooledObject;
	}

	public virtual void OnTriggerStay(Collider collision)
	{
		if (collision.gameObject.layer == 9 && this.enemyController.IsDealingDamage())
		{
			// Any other layer-9 collider is expected to carry a HireController. The
			// IsBeingAttacked check stops this per-frame trigger from starting overlapping damage
			// coroutines.
			if (collision.gameObject == this.player)
			{
				if (!this.playerController.IsDead() && !this.playerController.IsBeingAttacked())
					this.StartCoroutine(this.playerController.ApplyDamage(this.damageInfo));
			}
			else
			{
				this.hireController = ((HireController)collision.gameObject.GetComponent(typeof(HireController)));
				if (!this.hireController.IsDead() && !this.hireController.IsBeingAttacked())
					this.StartCoroutine(this.hireController.ApplyDamage(this.damageInfo));
			}
			if (this.attackFX)
			{
				// Places the hit effect 1 unit up and half the collider radius ahead, so a radius
				// of 2 gives z = 1 and a start size of 1.
				this.poolAttackFX.transform.position = this.transform.TransformPoint(0f, 1f, this.sphereCollider.radius / 2);
				this.poolAttackFX.transform.rotation = this.transform.rotation;
				this.poolAttackPS.startSize = this.sphereCollider.radius / 2;
				this.poolAttackFX.SetActive(true);
			}
		}
	}

	public virtual void RangeAttack(Vector3 direction)
	{
		// Only one pooled projectile exists, so a new call moves the one already in flight. Its
		// scale follows the enemy's scale.
		this.poolSkill.transform.position = this.transform.TransformPoint(0f, 1f, 1f);
		this.poolSkill.transform.rotation = Quaternion.LookRotation(direction);
		this.poolSkill.transform.localScale = this.transform.parent.localScale;
		this.autoSkill.SetSkillMultiplier(this.enemyController.damageMultiplier);
		this.poolSkill.SetActive(true);
	}

	public virtual void PoisonAttack()
	{
		// Unlike RangeAttack, this returns while the pooled skill is still active, so only one
		// poison area exists at a time.
		if (this.poolSkill.activeSelf)
			return;
		this.poolSkill.transform.position = this.transform.TransformPoint(0f, 1f, 1f);
		this.poolSkill.transform.rotation = this.transform.rotation;
		this.poolSkill.transform.localScale = new Vector3(1f, 1f, 1f);
		this.autoSkill.SetSkillMultiplier(this.enemyController.damageMultiplier);
		this.poolSkill.SetActive(true);
		if (this.poolSkillFX)
		{
			this.poolSkillFX.transform.position = this.transform.TransformPoint(0f, 0.1f, 1f);
			this.poolSkillFX.SetActive(true);
		}
	}
}
