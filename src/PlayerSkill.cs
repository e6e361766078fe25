/*
 * Runs the player's melee hits, equippable skills, dropped traps and their UI from an object under
 * the player. Awake caches the parent's controller, info and stats components plus UI parts, then
 * makes one inactive copy of each trap and effect prefab under the object tagged "Pool". The skill
 * toggles change shared modifier fields and then call CalculateDamage, which rebuilds the
 * damageInfo array handed to enemies in OnTriggerStay and runs FirstUnlock to enable traps and the
 * combo as stats grow. FixedUpdate counts trap cooldowns down and refreshes the trap cooldown
 * images every 0.25 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PlayerSkill : MonoBehaviour
{
	/// <summary>
	/// Defaults of a 40-second trap cooldown and a 1x trap multiplier, used unless serialized
	/// inspector values replace them.
	/// </summary>
	public PlayerSkill()
	{
		trapCoolDown = 40f;
		trapMultiplier = 1f;
	}

	/// <summary>
	/// Order matters here: itemPool must be found before PoolObject parents copies to it, pooled
	/// traps must exist before their AutoSkill is fetched, and SetDefaultDamage must run before
	/// CalculateDamage, or skillBonus would still be 0 and damage would come out 0.
	/// </summary>
	public virtual void Awake()
	{
		itemPool = GameObject.FindWithTag("Pool");
		player = transform.parent.gameObject;
		playerController = ((PlayerController) player.GetComponent(typeof(PlayerController)));
		playerInfo = ((PlayerInfo) player.GetComponent(typeof(PlayerInfo)));
		playerStats = ((PlayerStats) player.GetComponent(typeof(PlayerStats)));
		statTextObject01 = playerInfo.statUI01.transform.Find("Text_Stat_Damage").gameObject;
		statTextObject02 = playerInfo.statUI02.transform.Find("Text_Stat_Speed").gameObject;
		statTextObject03 = playerInfo.statUI03.transform.Find("Text_Stat_Range").gameObject;
		statTextObject04 = playerInfo.statUI04.transform.Find("Text_Stat_Vitality").gameObject;
		statTextObject05 = playerInfo.statUI05.transform.Find("Text_Stat_Hire Mastery").gameObject;
		statTextObject06 = playerInfo.statUI06.transform.Find("Text_Stat_Trap Mastery").gameObject;
		trapImageObject01 = playerInfo.trapUI01.transform.Find("Image_Trap_Force").gameObject;
		trapImageObject02 = playerInfo.trapUI02.transform.Find("Image_Trap_Blade").gameObject;
		trapImageObject03 = playerInfo.trapUI03.transform.Find("Image_Trap_Nova").gameObject;
		dpsText = ((Text) playerInfo.dpsTextObject.GetComponent(typeof(Text)));
		statText01 = ((Text) statTextObject01.GetComponent(typeof(Text)));
		statText02 = ((Text) statTextObject02.GetComponent(typeof(Text)));
		statText03 = ((Text) statTextObject03.GetComponent(typeof(Text)));
		statText04 = ((Text) statTextObject04.GetComponent(typeof(Text)));
		statText05 = ((Text) statTextObject05.GetComponent(typeof(Text)));
		statText06 = ((Text) statTextObject06.GetComponent(typeof(Text)));
		trapImage01 = ((Image) trapImageObject01.GetComponent(typeof(Image)));
		trapImage02 = ((Image) trapImageObject02.GetComponent(typeof(Image)));
		trapImage03 = ((Image) trapImageObject03.GetComponent(typeof(Image)));
		statButton01 = ((Button) playerInfo.statUI01.GetComponent(typeof(Button)));
		statButton02 = ((Button) playerInfo.statUI02.GetComponent(typeof(Button)));
		statButton03 = ((Button) playerInfo.statUI03.GetComponent(typeof(Button)));
		statButton04 = ((Button) playerInfo.statUI04.GetComponent(typeof(Button)));
		statButton05 = ((Button) playerInfo.statUI05.GetComponent(typeof(Button)));
		statButton06 = ((Button) playerInfo.statUI06.GetComponent(typeof(Button)));
		// Grouped so UpdateStatButton can switch all six stat buttons in one loop.
		statButtons = new Button[] { statButton01, statButton02, statButton03, statButton04, statButton05, statButton06 };
		skillButton01 = ((Button) playerInfo.skillUI01.GetComponent(typeof(Button)));
		skillButton02 = ((Button) playerInfo.skillUI02.GetComponent(typeof(Button)));
		skillButton03 = ((Button) playerInfo.skillUI03.GetComponent(typeof(Button)));
		trapButton01 = ((Button) playerInfo.trapUI01.GetComponent(typeof(Button)));
		trapButton02 = ((Button) playerInfo.trapUI02.GetComponent(typeof(Button)));
		trapButton03 = ((Button) playerInfo.trapUI03.GetComponent(typeof(Button)));
		cameraShake = ((SmoothFollow) Camera.main.GetComponent(typeof(SmoothFollow)));
		sound = ((SoundController) Camera.main.GetComponent(typeof(SoundController)));
		// Each prefab is instantiated once; a later drop moves and reactivates that same instance
		// instead of creating another.
		poolTrap01 = PoolObject(trapObject01);
		poolTrap02 = PoolObject(trapObject02);
		poolTrap03 = PoolObject(trapObject03);
		poolTrapFX01 = PoolObject(trapFX01);
		poolTrapFX02 = PoolObject(trapFX02);
		poolTrapFX03 = PoolObject(trapFX03);
		poolAttackFX = PoolObject(attackFX);
		autoSkill01 = ((AutoSkill) poolTrap01.GetComponent(typeof(AutoSkill)));
		autoSkill02 = ((AutoSkill) poolTrap02.GetComponent(typeof(AutoSkill)));
		autoSkill03 = ((AutoSkill) poolTrap03.GetComponent(typeof(AutoSkill)));
		poolAttackPS = ((ParticleSystem) poolAttackFX.GetComponent(typeof(ParticleSystem)));
		sphereCollider = ((SphereCollider) GetComponent(typeof(SphereCollider)));
		autoSkill01.SetAttacker(player);
		autoSkill02.SetAttacker(player);
		autoSkill03.SetAttacker(player);
		SetDefaultDamage();
		CalculateDamage();
	}

	/// <summary>
	/// Runs each physics step while a collider stays in this trigger, but only for layer 8 objects
	/// while the controller reports it is dealing damage. Damage is skipped for enemies that are
	/// dead or already being attacked, yet the shake and hit effect still play.
	/// </summary>
	public virtual IEnumerator OnTriggerStay(Collider collision)
	{
		if (collision.gameObject.layer == 8 && playerController.IsDealingDamage())
		{
			enemyController = ((EnemyController) collision.gameObject.GetComponent(typeof(EnemyController)));
			if (!enemyController.IsDead() && !enemyController.IsBeingAttacked())
			{
				StartCoroutine(enemyController.ApplyDamage(damageInfo));
			}
			cameraShake.Shake(shakeAmount);
			// The effect sits 1 up and half the radius forward in local space, sized 0.6 of the
			// radius: radius 2 gives local (0, 1, 1) and start size 1.2.
			poolAttackFX.transform.position = transform.TransformPoint(0, 1, sphereCollider.radius / 2);
			poolAttackFX.transform.rotation = transform.rotation;
			poolAttackPS.startSize = sphereCollider.radius * 0.6f;
			poolAttackFX.SetActive(true);
			// With all three skills on, the player is moved along its local z at knockback units
			// per second for knockback × 0.02 seconds; knockback 3 gives 0.06 s, about 0.18 units.
			if (Comboing())
			{
				float startKnockback = Time.time;
				while (Time.time <= startKnockback + knockback * 0.02f)
				{
					player.transform.Translate(0, 0, knockback * Time.deltaTime);
					yield return null;
				}
			}
		}
	}

	public virtual GameObject PoolObject(GameObject poolObject)
	{
		GameObject poolPickup = Instantiate(poolObject);
		poolPickup.SetActive(false);
		poolPickup.transform.SetParent(itemPool.transform);
		return poolPickup;
	}

	/// <summary>
	/// A flag at 1 moves to 2 once, is saved and hides the instruction; any other value leaves
	/// everything unchanged.
	/// </summary>
	public virtual void FirstStat()
	{
		if (playerStats.firstStat == 1)
		{
			playerStats.firstStat = 2;
			playerStats.Save();
			playerInfo.HideInstruction();
		}
	}

	public virtual void FirstSkill()
	{
		if (playerStats.firstSkill == 1)
		{
			playerStats.firstSkill = 2;
			playerStats.Save();
			playerInfo.HideInstruction();
		}
	}

	public virtual void FirstCombo()
	{
		if (playerStats.firstCombo == 1)
		{
			playerStats.firstCombo = 2;
			playerStats.Save();
			playerInfo.HideInstruction();
		}
	}

	/// <summary>
	/// Trap stat counts at half weight toward each threshold of 4, and the matching stat must be at
	/// least 2: rangeStat 3 with trapStat 2 gives 3 + 1 = 4 and unlocks trap 1, while rangeStat 1
	/// with trapStat 8 does not. Nothing in this class sets these flags back to false. The message
	/// and save happen only while the matching first-flag is still 0.
	/// </summary>
	public virtual void FirstUnlock()
	{
		if (!enableTrap01 && playerController.rangeStat + playerController.trapStat / 2 >= 4 && playerController.rangeStat >= 2)
		{
			enableTrap01 = true;
			if (playerStats.firstRange == 0)
			{
				playerStats.firstRange = 1;
				playerStats.Save();
				StartCoroutine(playerInfo.ShowMessage("skill 1"));
			}
		}
		if (!enableTrap02 && playerController.speedStat + playerController.trapStat / 2 >= 4 && playerController.speedStat >= 2)
		{
			enableTrap02 = true;
			if (playerStats.firstSpeed == 0)
			{
				playerStats.firstSpeed = 1;
				playerStats.Save();
				StartCoroutine(playerInfo.ShowMessage("skill 2"));
			}
		}
		if (!enableTrap03 && playerController.damageStat + playerController.trapStat / 2 >= 4 && playerController.damageStat >= 2)
		{
			enableTrap03 = true;
			if (playerStats.firstDamage == 0)
			{
				playerStats.firstDamage = 1;
				playerStats.Save();
				StartCoroutine(playerInfo.ShowMessage("skill 3"));
			}
		}
		// The combo needs range, speed and damage stats all at 12 or more; firstCombo then goes
		// from 0 to 1 and FirstCombo later moves it to 2.
		if (!enableCombo && playerController.rangeStat >= 12 && playerController.speedStat >= 12 && playerController.damageStat >= 12)
		{
			enableCombo = true;
			if (playerStats.firstCombo == 0)
			{
				playerStats.firstCombo = 1;
				playerStats.Save();
				StartCoroutine(playerInfo.ShowMessage("skill combo"));
				playerInfo.ShowInstruction(4);
			}
		}
	}

	/// <summary>
	/// Damage is 20 × skillBonus × damageMultiplier. DPS example: damage 20, attackDistance 2,
	/// attackSpeed 1 gives 20 × 1 × (1 / 0.3) ≈ 66.7, shown as "DPS: 66.7". Called after every stat
	/// or skill change, so it also rechecks unlocks.
	/// </summary>
	public virtual void CalculateDamage()
	{
		damage = 20f * skillBonus * playerController.damageMultiplier;
		bleedDamage = bleedAmount * playerController.damageMultiplier;
		// Values are boxed in a fixed order; keep that order in step with what ApplyDamage reads.
		damageInfo = new object[] { player, damage, stunTime, stunChance, bleedTime, bleedDamage, knockback, dropChance };
		dps = damage * (playerController.attackDistance / 2) * (1 / (playerController.attackSpeed * 0.3f));
		dpsText.text = "DPS: " + dps.ToString("f1");
		FirstUnlock();
	}

	/// <summary>
	/// Baseline with no skills equipped. Each equipped skill adds 0.05 shake and 0.015 drop chance
	/// on top of this. The per-skill bonus fields are left as they are.
	/// </summary>
	public virtual void SetDefaultDamage()
	{
		skillBonus = 1f;
		bleedAmount = 0;
		bleedTime = 0;
		stunChance = 0;
		stunTime = 0;
		knockback = 0;
		dropChance = 0;
		shakeAmount = 0.15f;
	}

	/// <summary>
	/// Drops every skill back to baseline in one step and greys out all three skill buttons before
	/// recomputing damage.
	/// </summary>
	public virtual void SetSkillOff()
	{
		SetDefaultDamage();
		playerInfo.DisableButton(skillButton01);
		playerInfo.DisableButton(skillButton02);
		playerInfo.DisableButton(skillButton03);
		CalculateDamage();
		sound.SkillUnequip();
	}

	/// <summary>
	/// A bleedAmount of 0 means this skill is off, so each call toggles it. Values are fixed at
	/// equip time: speedStat 10 gives bleed 15, bleed time 4 s and bonus 0.25, so skillBonus 1.25
	/// and damage 25 at multiplier 1. Equipping raises mana cost by 2, and unequipping lowers it by
	/// 2.
	/// </summary>
	public virtual void SetSkill01()
	{
		if (bleedAmount == 0)
		{
			bleedAmount = 10f + playerController.speedStat * 0.5f;
			bleedTime = 3f + playerController.speedStat * 0.1f;
			skillBonus01 = 0.1f + playerController.speedStat * 0.015f;
			skillBonus += skillBonus01;
			dropChance += 0.015f;
			shakeAmount += 0.05f;
			// Checked after the values are set, so equipping the third skill while the combo is
			// unlocked counts.
			if (Comboing())
			{
				FirstCombo();
			}
			FirstSkill();
			playerInfo.ActivateButton(skillButton01);
			playerController.SetManaCost(2);
			sound.SkillEquip();
		}
		else
		{
			bleedAmount = 0;
			bleedTime = 0;
			// Removal subtracts the bonus added at equip time, even if the stat changed since.
			skillBonus -= skillBonus01;
			dropChance -= 0.015f;
			shakeAmount -= 0.05f;
			playerInfo.DisableButton(skillButton01);
			playerController.SetManaCost(-2);
			sound.SkillUnequip();
		}
		CalculateDamage();
	}

	/// <summary>
	/// A stunChance of 0 means this skill is off. Example: damageStat 10 gives stun chance 0.8,
	/// stun time 1.5 s and bonus 0.25.
	/// </summary>
	public virtual void SetSkill02()
	{
		if (stunChance == 0)
		{
			stunChance = 0.7f + playerController.damageStat * 0.01f;
			stunTime = 1f + playerController.damageStat * 0.05f;
			skillBonus02 = 0.1f + playerController.damageStat * 0.015f;
			skillBonus += skillBonus02;
			dropChance += 0.015f;
			shakeAmount += 0.05f;
			if (Comboing())
			{
				FirstCombo();
			}
			FirstSkill();
			playerInfo.ActivateButton(skillButton02);
			playerController.SetManaCost(2);
			sound.SkillEquip();
		}
		else
		{
			stunChance = 0;
			stunTime = 0;
			skillBonus -= skillBonus02;
			dropChance -= 0.015f;
			shakeAmount -= 0.05f;
			playerInfo.DisableButton(skillButton02);
			playerController.SetManaCost(-2);
			sound.SkillUnequip();
		}
		CalculateDamage();
	}

	/// <summary>
	/// A knockback of 0 means this skill is off. Example: rangeStat 10 gives knockback 3 and bonus
	/// 0.25. Knockback also sets the length of the combo push in OnTriggerStay.
	/// </summary>
	public virtual void SetSkill03()
	{
		if (knockback == 0)
		{
			knockback = 2f + playerController.rangeStat * 0.1f;
			skillBonus03 = 0.1f + playerController.rangeStat * 0.015f;
			skillBonus += skillBonus03;
			dropChance += 0.015f;
			shakeAmount += 0.05f;
			if (Comboing())
			{
				FirstCombo();
			}
			FirstSkill();
			playerInfo.ActivateButton(skillButton03);
			playerController.SetManaCost(2);
			sound.SkillEquip();
		}
		else
		{
			knockback = 0;
			skillBonus -= skillBonus03;
			dropChance -= 0.015f;
			shakeAmount -= 0.05f;
			playerInfo.DisableButton(skillButton03);
			playerController.SetManaCost(-2);
			sound.SkillUnequip();
		}
		CalculateDamage();
	}

	/// <summary>
	/// Works only when the cooldown has run out, the trap is unlocked and the player is alive. This
	/// trap faces the selected direction rather than the player's rotation. Its effect sits 0.1 up
	/// and is parented to the trap, so it moves with it. Each drop restarts the cooldown at the
	/// full trapCoolDown.
	/// </summary>
	public virtual void DropTrap01()
	{
		if (trapCoolDown01 <= 0 && enableTrap01 && !playerController.IsDead())
		{
			poolTrap01.transform.position = transform.position;
			poolTrap01.transform.rotation = Quaternion.LookRotation(playerController.FindSelectedDirection());
			poolTrap01.transform.localScale = Vector3.one;
			poolTrapFX01.transform.position = poolTrap01.transform.position;
			Vector3 fxPosition = poolTrapFX01.transform.position;
			fxPosition.y = fxPosition.y + 0.1f;
			poolTrapFX01.transform.position = fxPosition;
			poolTrapFX01.transform.rotation = poolTrap01.transform.rotation;
			poolTrapFX01.transform.SetParent(poolTrap01.transform);
			poolTrap01.SetActive(true);
			poolTrapFX01.SetActive(true);
			autoSkill01.SetSkillMultiplier(trapMultiplier);
			trapCoolDown01 = trapCoolDown;
			cameraShake.Shake(1f);
			sound.SkillTrap01();
		}
	}

	/// <summary>
	/// Faces the player's own rotation. The effect sits 0.5 up and is parented to this object, so
	/// it follows the player rather than the trap.
	/// </summary>
	public virtual void DropTrap02()
	{
		if (trapCoolDown02 <= 0 && enableTrap02 && !playerController.IsDead())
		{
			poolTrap02.transform.position = transform.position;
			poolTrap02.transform.rotation = transform.rotation;
			poolTrap02.transform.localScale = Vector3.one;
			poolTrapFX02.transform.position = poolTrap02.transform.position;
			Vector3 fxPosition = poolTrapFX02.transform.position;
			fxPosition.y = fxPosition.y + 0.5f;
			poolTrapFX02.transform.position = fxPosition;
			poolTrapFX02.transform.rotation = poolTrap02.transform.rotation;
			poolTrapFX02.transform.SetParent(transform);
			poolTrap02.SetActive(true);
			poolTrapFX02.SetActive(true);
			autoSkill02.SetSkillMultiplier(trapMultiplier);
			trapCoolDown02 = trapCoolDown;
			cameraShake.Shake(1f);
			sound.SkillTrap02();
		}
	}

	/// <summary>
	/// Same gating as the other traps, but the effect keeps its pool parent. The sound call here is
	/// a coroutine and has to be started.
	/// </summary>
	public virtual void DropTrap03()
	{
		if (trapCoolDown03 <= 0 && enableTrap03 && !playerController.IsDead())
		{
			poolTrap03.transform.position = transform.position;
			poolTrap03.transform.rotation = transform.rotation;
			poolTrap03.transform.localScale = Vector3.one;
			poolTrapFX03.transform.position = poolTrap03.transform.position;
			Vector3 fxPosition = poolTrapFX03.transform.position;
			fxPosition.y = fxPosition.y + 0.5f;
			poolTrapFX03.transform.position = fxPosition;
			poolTrapFX03.transform.rotation = poolTrap03.transform.rotation;
			poolTrap03.SetActive(true);
			poolTrapFX03.SetActive(true);
			autoSkill03.SetSkillMultiplier(trapMultiplier);
			trapCoolDown03 = trapCoolDown;
			cameraShake.Shake(1f);
			StartCoroutine(sound.SkillTrap03());
		}
	}

	/// <summary>
	/// Shows all six stat values, greys the stat buttons when no points are left and re-enables
	/// them otherwise. It then recomputes damage because stats feed the damage multiplier and the
	/// unlock checks. Values of skills already equipped are not recalculated.
	/// </summary>
	public virtual void UpdateStatButton()
	{
		statText01.text = playerController.damageStat.ToString();
		statText02.text = playerController.speedStat.ToString();
		statText03.text = playerController.rangeStat.ToString();
		statText04.text = playerController.vitalityStat.ToString();
		statText05.text = playerController.hireStat.ToString();
		statText06.text = playerController.trapStat.ToString();
		if (playerController.statPoint == 0)
		{
			foreach (Button statButton in statButtons)
			{
				playerInfo.DisableButton(statButton);
			}
		}
		else
		{
			foreach (Button statButton in statButtons)
			{
				playerInfo.NormalButton(statButton);
			}
		}
		CalculateDamage();
	}

	/// <summary>
	/// Fill is used as a cooldown overlay: 10 of 40 seconds left gives 0.25, a locked trap or dead
	/// player shows full, and a ready trap shows empty. Resetting updateInterval schedules the next
	/// refresh from FixedUpdate.
	/// </summary>
	public virtual void UpdateTrapButton()
	{
		updateInterval = 0.25f;
		if (trapCoolDown01 > 0)
		{
			trapImage01.fillAmount = trapCoolDown01 / trapCoolDown;
		}
		else if (playerController.IsDead() || !enableTrap01)
		{
			trapImage01.fillAmount = 1;
		}
		else
		{
			trapImage01.fillAmount = 0;
		}
		if (trapCoolDown02 > 0)
		{
			trapImage02.fillAmount = trapCoolDown02 / trapCoolDown;
		}
		else if (playerController.IsDead() || !enableTrap02)
		{
			trapImage02.fillAmount = 1;
		}
		else
		{
			trapImage02.fillAmount = 0;
		}
		if (trapCoolDown03 > 0)
		{
			trapImage03.fillAmount = trapCoolDown03 / trapCoolDown;
		}
		else if (playerController.IsDead() || !enableTrap03)
		{
			trapImage03.fillAmount = 1;
		}
		else
		{
			trapImage03.fillAmount = 0;
		}
	}

	/// <summary>
	/// updateInterval starts at 0, so the first step refreshes the images at once. Cooldowns may
	/// end slightly below zero, which the drop checks (&lt;= 0) accept.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (updateInterval > 0)
		{
			updateInterval -= Time.deltaTime;
		}
		else
		{
			UpdateTrapButton();
		}
		if (trapCoolDown01 > 0)
		{
			trapCoolDown01 -= Time.deltaTime;
		}
		if (trapCoolDown02 > 0)
		{
			trapCoolDown02 -= Time.deltaTime;
		}
		if (trapCoolDown03 > 0)
		{
			trapCoolDown03 -= Time.deltaTime;
		}
	}

	/// <summary>
	/// True when the combo is unlocked and all three skills are equipped, read from their nonzero
	/// values.
	/// </summary>
	public virtual bool Comboing()
	{
		return enableCombo && bleedAmount > 0 && stunChance > 0 && knockback > 0;
	}

	/// <summary>
	/// Prefabs cloned once in Awake into the pool.
	/// </summary>
	public GameObject trapObject01;
	public GameObject trapObject02;
	public GameObject trapObject03;
	public GameObject trapFX01;
	public GameObject trapFX02;
	public GameObject trapFX03;
	public GameObject attackFX;
	/// <summary>
	/// Full cooldown in seconds for every trap, and the divisor for the cooldown fill.
	/// </summary>
	public float trapCoolDown;
	/// <summary>
	/// Handed to each trap's AutoSkill on every drop.
	/// </summary>
	public float trapMultiplier;
	public float dps;
	private GameObject player;
	private PlayerController playerController;
	private EnemyController enemyController;
	private SoundController sound;
	private PlayerInfo playerInfo;
	private PlayerStats playerStats;
	private SmoothFollow cameraShake;
	private AutoSkill autoSkill01;
	private AutoSkill autoSkill02;
	private AutoSkill autoSkill03;
	private SphereCollider sphereCollider;
	private GameObject itemPool;
	private GameObject poolTrap01;
	private GameObject poolTrap02;
	private GameObject poolTrap03;
	private GameObject poolTrapFX01;
	private GameObject poolTrapFX02;
	private GameObject poolTrapFX03;
	private GameObject poolAttackFX;
	private ParticleSystem poolAttackPS;
	private GameObject statTextObject01;
	private GameObject statTextObject02;
	private GameObject statTextObject03;
	private GameObject statTextObject04;
	private GameObject statTextObject05;
	private GameObject statTextObject06;
	private GameObject trapImageObject01;
	private GameObject trapImageObject02;
	private GameObject trapImageObject03;
	private Text dpsText;
	private Text statText01;
	private Text statText02;
	private Text statText03;
	private Text statText04;
	private Text statText05;
	private Text statText06;
	private Image trapImage01;
	private Image trapImage02;
	private Image trapImage03;
	private Button statButton01;
	private Button statButton02;
	private Button statButton03;
	private Button statButton04;
	private Button statButton05;
	private Button statButton06;
	private Button[] statButtons;
	private Button skillButton01;
	private Button skillButton02;
	private Button skillButton03;
	private Button trapButton01;
	private Button trapButton02;
	private Button trapButton03;
	/// <summary>
	/// Seconds left per trap; at 0 or below the trap can be dropped.
	/// </summary>
	private float trapCoolDown01;
	private float trapCoolDown02;
	private float trapCoolDown03;
	private float updateInterval;
	private float dropChance;
	/// <summary>
	/// Multiplier on base damage of 20: 1 plus the bonuses of equipped skills.
	/// </summary>
	private float skillBonus;
	/// <summary>
	/// Bonus stored at equip time so unequipping subtracts the same amount.
	/// </summary>
	private float skillBonus01;
	private float skillBonus02;
	private float skillBonus03;
	/// <summary>
	/// This field, stunChance and knockback double as equipped flags through being nonzero.
	/// </summary>
	private float bleedAmount;
	private float bleedTime;
	private float stunChance;
	private float stunTime;
	private float knockback;
	private float damage;
	private float bleedDamage;
	private float shakeAmount;
	/// <summary>
	/// Rebuilt by CalculateDamage and passed to each enemy hit.
	/// </summary>
	private object[] damageInfo;
	private bool enableTrap01;
	private bool enableTrap02;
	private bool enableTrap03;
	private bool enableCombo;
}
