/*
 * Plays the game's sound effects through one AudioSource on this object and mutes or unmutes that
 * source together with two music sources. The on/off setting is read from and written back to the
 * player's PlayerStats. Start must run first, because it caches the sources, the audio icon Image
 * and PlayerStats that every other method uses. Methods that return IEnumerator do nothing unless
 * run as coroutines; several share counters that limit how many overlapping calls make sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class SoundController : MonoBehaviour
{
	public GameObject audioTextObject;
	public GameObject musicNormalObject;
	public GameObject musicBattleObject;
	public AudioClip attackSword01;
	public AudioClip attackSword02;
	public AudioClip attackSword03;
	public AudioClip attackSpear01;
	public AudioClip attackSpear02;
	public AudioClip attackGun01;
	public AudioClip attackGun02;
	public AudioClip attackBlood;
	public AudioClip attackPoison;
	public AudioClip attackZombie00;
	public AudioClip attackZombie01;
	public AudioClip attackZombie02;
	public AudioClip attackZombie03;
	public AudioClip skillCombo01;
	public AudioClip skillCombo02;
	public AudioClip skillHeal;
	public AudioClip skillEquip;
	public AudioClip skillUnequip;
	public AudioClip skillTrap00;
	public AudioClip skillTrap01;
	public AudioClip skillTrap02;
	public AudioClip skillTrap03;
	public AudioClip damageHuman01;
	public AudioClip damageHuman02;
	public AudioClip damageZombie01;
	public AudioClip damageZombie02;
	public AudioClip damageZombie03;
	public AudioClip playerStep;
	public AudioClip playerDie;
	public AudioClip zombieRoar01;
	public AudioClip zombieRoar02;
	public AudioClip zombieRoar03;
	public AudioClip zombieDie;
	public AudioClip eventBuff;
	public AudioClip eventWin;
	public AudioClip eventLose;
	public AudioClip eventEnd;
	public AudioClip eventQuake;
	public AudioClip eventHire;
	public AudioClip eventSpawn;
	public AudioClip eventItem;
	public AudioClip uiHeavy;
	public AudioClip uiLight;
	private Image audioText;
	private AudioSource musicNormal;
	private AudioSource musicBattle;
	private AudioSource sound;
	/// <summary>
	/// Mode 0 means audio on and 1 means muted; any other value makes SetAudio change nothing.
	/// </summary>
	private int audioMode;
	/// <summary>
	/// These counters start at 1 and hold one more than the number of calls of that kind still
	/// waiting, so a value of 1 means none are waiting.
	/// </summary>
	private int attackingZombie = 1;
	private int damagingZombie = 1;
	private int damagingHuman = 1;
	private int movingHuman = 1;
	private int hiringHuman = 1;
	private GameObject player;
	private PlayerStats playerStats;
	
	public virtual void  Start()
	{
		sound = GetComponent<AudioSource>();
		musicNormal = musicNormalObject.GetComponent<AudioSource>();
		musicBattle = musicBattleObject.GetComponent<AudioSource>();
		audioText = (Image)audioTextObject.GetComponent(typeof(Image));
		
		// Needs an object tagged "Player" that has a PlayerStats component, or the lookups here
		// fail.
		player = GameObject.FindWithTag("Player");
		playerStats = (PlayerStats)player.GetComponent(typeof(PlayerStats));
	}
	
	/// <summary>
	/// Takes the saved mode from PlayerStats and applies it; call it after Start so playerStats and
	/// the sources are set.
	/// </summary>
	public virtual void  LoadSetting()
	{
		audioMode = playerStats.audioMode;
		SetAudio();
	}
	
	/// <summary>
	/// Flips 0 to 1 or 1 to 0 and saves the result; any other value is left as it is and still
	/// saved.
	/// </summary>
	public virtual void  ToggleAudio()
	{
		if (audioMode == 0) audioMode = 1;
		else if (audioMode == 1) audioMode = 0;
		SetAudio();
		playerStats.SetAudio(audioMode);
	}
	
	public virtual void  SetAudio()
	{
		if (audioMode == 0)
		{
			musicNormal.mute = false;
			musicBattle.mute = false;
			sound.mute = false;
			// Full alpha shows the audio icon as on; the muted branch uses 0.2 alpha to dim it.
			audioText.color = new Color(1f, 1f, 1f, 1f);
		}
		else if (audioMode == 1)
		{
			musicNormal.mute = true;
			musicBattle.mute = true;
			sound.mute = true;
			audioText.color = new Color(1f, 1f, 1f, 0.2f);
		}
	}
	
	public virtual IEnumerator AttackSword( float delay )
	{
		yield return new WaitForSeconds(delay);
		// Random.value lies in [0, 1], so the thresholds 0.33 and 0.67 give each of the three
		// clips about a third of the calls.
		float hand = Random.value;
		if (hand < 0.33f) sound.PlayOneShot(attackSword01, 0.5f);
		else if (hand < 0.67f) sound.PlayOneShot(attackSword02, 0.5f);
		else sound.PlayOneShot(attackSword03, 0.5f);
	}
	
	public virtual IEnumerator AttackSpear( float delay )
	{
		yield return new WaitForSeconds(delay);
		float hand = Random.value;
		if (hand < 0.5f) sound.PlayOneShot(attackSpear01, 0.5f);
		else sound.PlayOneShot(attackSpear02, 0.5f);
	}
	
	public virtual IEnumerator AttackGun( float delay )
	{
		yield return new WaitForSeconds(delay);
		float hand = Random.value;
		if (hand < 0.5f) sound.PlayOneShot(attackGun01, 0.4f);
		else sound.PlayOneShot(attackGun02, 0.4f);
	}
	
	public virtual IEnumerator AttackBlood( float delay )
	{
		yield return new WaitForSeconds(delay);
		sound.PlayOneShot(attackBlood, 0.1f);
	}
	
	public virtual IEnumerator AttackPoison( float delay )
	{
		yield return new WaitForSeconds(delay);
		sound.PlayOneShot(attackPoison, 0.5f);
	}
	
	/// <summary>
	/// Only a call made when no other is waiting plays the opening growl. After the delay, the hit
	/// sound plays only if at most two calls, this one included, are still waiting.
	/// </summary>
	public virtual IEnumerator AttackZombie( float delay )
	{
		if (attackingZombie < 2)
		{
			float hand = Random.value;
			if (hand < 0.33f) sound.PlayOneShot(attackZombie01, 0.1f);
			else if (hand < 0.67f) sound.PlayOneShot(attackZombie02, 0.1f);
			else sound.PlayOneShot(attackZombie03, 0.1f);
		}
		// Counted before the wait, so calls made during this delay see it.
		attackingZombie++;
		
		yield return new WaitForSeconds(delay);
		// Example: with calls A and B waiting the counter is 3; A passes 3 < 4 and plays, then
		// drops it to 2.
		if (attackingZombie < 4) sound.PlayOneShot(attackZombie00, 0.5f);
		attackingZombie--;
	}
	
	public virtual IEnumerator SkillCombo( float delay )
	{
		yield return new WaitForSeconds(delay);
		float hand = Random.value;
		if (hand < 0.5f) sound.PlayOneShot(skillCombo01, 0.5f);
		else sound.PlayOneShot(skillCombo02, 0.5f);
	}
	
	public virtual void  SkillHeal()
	{
		sound.PlayOneShot(skillHeal, 0.2f);
	}
	
	public virtual void  SkillEquip()
	{
		sound.PlayOneShot(skillEquip, 0.5f);
	}
	
	public virtual void  SkillUnequip()
	{
		sound.PlayOneShot(skillUnequip, 0.5f);
	}
	
	/// <summary>
	/// Both trap variants play the shared skillTrap00 clip at the same moment as their own clip.
	/// </summary>
	public virtual void  SkillTrap01()
	{
		sound.PlayOneShot(skillTrap00, 0.2f);
		sound.PlayOneShot(skillTrap01, 0.6f);
	}
	
	public virtual void  SkillTrap02()
	{
		sound.PlayOneShot(skillTrap00, 0.2f);
		sound.PlayOneShot(skillTrap02, 0.3f);
	}
	
	/// <summary>
	/// Plays the shared trap clip, then its own clip half a second later.
	/// </summary>
	public virtual IEnumerator SkillTrap03()
	{
		sound.PlayOneShot(skillTrap00, 0.2f);
		yield return new WaitForSeconds(0.5f);
		sound.PlayOneShot(skillTrap03, 0.8f);
	}
	
	public virtual IEnumerator DamageHuman()
	{
		// Drops the call when three are already waiting, so at most three hurt sounds overlap.
		if (damagingHuman > 3) yield break;
		damagingHuman++;
		// Staggers overlapping calls. From a counter of 1, the first call reaches 2 and plays at
		// once. The second reaches 3 and waits 0.05 s. The third reaches 4 and passes both checks,
		// so it waits 0.1 s.
		if (damagingHuman > 3) yield return new WaitForSeconds(0.05f);
		if (damagingHuman > 2) yield return new WaitForSeconds(0.05f);
		
		float hand = Random.value;
		if (hand < 0.5f) sound.PlayOneShot(damageHuman01, 0.2f);
		else sound.PlayOneShot(damageHuman02, 0.2f);
		
		// Keeps this call counted for 0.1 s after its sound starts, so close hits are staggered or
		// dropped.
		yield return new WaitForSeconds(0.1f);
		damagingHuman--;
	}
	
	public virtual IEnumerator DamageZombie()
	{
		// Same three-call limit and 0.05 s staggering as DamageHuman, with three zombie clips
		// instead of two.
		if (damagingZombie > 3) yield break;
		damagingZombie++;
		if (damagingZombie > 3) yield return new WaitForSeconds(0.05f);
		if (damagingZombie > 2) yield return new WaitForSeconds(0.05f);
		
		float hand = Random.value;
		if (hand < 0.33f) sound.PlayOneShot(damageZombie01, 0.15f);
		else if (hand < 0.67f) sound.PlayOneShot(damageZombie02, 0.15f);
		else sound.PlayOneShot(damageZombie03, 0.15f);
		
		yield return new WaitForSeconds(0.1f);
		damagingZombie--;
	}
	
	public virtual IEnumerator PlayerStep()
	{
		// Allows only one step sound at a time; calls made within 0.3 s of a played step are
		// dropped.
		if (movingHuman > 1) yield break;
		movingHuman++;
		
		sound.PlayOneShot(playerStep, 0.3f);
		yield return new WaitForSeconds(0.3f);
		movingHuman--;
	}
	
	public virtual void  PlayerDie()
	{
		// The death clip and the lose jingle start together.
		sound.PlayOneShot(playerDie, 0.5f);
		sound.PlayOneShot(eventLose, 0.5f);
	}
	
	public virtual void  ZombieDie()
	{
		sound.PlayOneShot(zombieDie, 1f);
	}
	
	public virtual void  EventBuff()
	{
		sound.PlayOneShot(eventBuff, 0.5f);
	}
	
	public virtual void  EventWin()
	{
		sound.PlayOneShot(eventWin, 0.5f);
	}
	
	public virtual void  EventEnd()
	{
		sound.PlayOneShot(eventEnd, 0.5f);
	}
	
	public virtual void  EventQuake()
	{
		sound.PlayOneShot(eventQuake, 0.5f);
	}
	
	public virtual IEnumerator EventHire()
	{
		// Like PlayerStep, but hire sounds are spaced at least 0.1 s apart.
		if (hiringHuman > 1) yield break;
		hiringHuman++;
		
		sound.PlayOneShot(eventHire, 0.5f);
		yield return new WaitForSeconds(0.1f);
		hiringHuman--;
	}
	
	public virtual IEnumerator EventSpawn()
	{
		// The spawn clip plays first, then one of three roars at random after one second.
		sound.PlayOneShot(eventSpawn, 0.15f);
		yield return new WaitForSeconds(1);
		float hand = Random.value;
		if (hand < 0.33f) sound.PlayOneShot(zombieRoar01, 0.15f);
		else if (hand < 0.67f) sound.PlayOneShot(zombieRoar02, 0.15f);
		else sound.PlayOneShot(zombieRoar03, 0.15f);
	}
	
	public virtual void  EventItem()
	{
		sound.PlayOneShot(eventItem, 0.5f);
	}
	
	public virtual void  UIHeavy()
	{
		sound.PlayOneShot(uiHeavy, 0.5f);
	}
	
	public virtual void  UILight()
	{
		sound.PlayOneShot(uiLight, 0.5f);
	}
}
