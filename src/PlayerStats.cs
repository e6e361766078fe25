using UnityEngine;
using System.Collections;

/// <summary>
/// Saved progress, stats, tutorial flags and audio setting; each field is kept in PlayerPrefs under
/// its own name and restored at start.
/// </summary>
[System.Serializable]
public class PlayerStats : MonoBehaviour
{
	public int progress;
	public int statPoint;
	public int speedStat;
	public int damageStat;
	public int rangeStat;
	public int vitalityStat;
	public int hireStat;
	public int trapStat;
	public int firstStat;
	public int firstSkill;
	public int firstCombo;
	public int firstRange;
	public int firstSpeed;
	public int firstDamage;
	public int audioMode;

	// A missing key reads as 0, so a new player starts from nothing.
	public virtual void  Awake()
	{
		progress = PlayerPrefs.GetInt("progress");
		statPoint = PlayerPrefs.GetInt("statPoint");
		speedStat = PlayerPrefs.GetInt("speedStat");
		damageStat = PlayerPrefs.GetInt("damageStat");
		rangeStat = PlayerPrefs.GetInt("rangeStat");
		vitalityStat = PlayerPrefs.GetInt("vitalityStat");
		hireStat = PlayerPrefs.GetInt("hireStat");
		trapStat = PlayerPrefs.GetInt("trapStat");
		firstStat = PlayerPrefs.GetInt("firstStat");
		firstSkill = PlayerPrefs.GetInt("firstSkill");
		firstCombo = PlayerPrefs.GetInt("firstCombo");
		firstRange = PlayerPrefs.GetInt("firstRange");
		firstSpeed = PlayerPrefs.GetInt("firstSpeed");
		firstDamage = PlayerPrefs.GetInt("firstDamage");
		audioMode = PlayerPrefs.GetInt("audioMode");
	}

	/// <summary>
	/// Waits one frame so PlayerController, SoundController and PlayerInfo have run their Start
	/// before the save is handed on.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return null;
		PlayerController playerController = (PlayerController)GetComponent(typeof(PlayerController));
		SoundController sound = (SoundController)Camera.main.GetComponent(typeof(SoundController));
		PlayerInfo playerInfo = (PlayerInfo)GetComponent(typeof(PlayerInfo));
		playerController.LoadProgress();
		sound.LoadSetting();
		playerInfo.Introduction();
	}

	/// <summary>
	/// The order is (points, speed, damage, range, vitality, hire, trap), as every caller builds it.
	/// </summary>
	public virtual void  UpdateStat( int[] newStat )
	{
		statPoint = newStat[0];
		speedStat = newStat[1];
		damageStat = newStat[2];
		rangeStat = newStat[3];
		vitalityStat = newStat[4];
		hireStat = newStat[5];
		trapStat = newStat[6];
		Save();
	}

	public virtual void  SetAudio( int mode )
	{
		audioMode = mode;
		Save();
	}

	public virtual void  Save()
	{
		PlayerPrefs.SetInt("progress", progress);
		PlayerPrefs.SetInt("statPoint", statPoint);
		PlayerPrefs.SetInt("speedStat", speedStat);
		PlayerPrefs.SetInt("damageStat", damageStat);
		PlayerPrefs.SetInt("rangeStat", rangeStat);
		PlayerPrefs.SetInt("vitalityStat", vitalityStat);
		PlayerPrefs.SetInt("hireStat", hireStat);
		PlayerPrefs.SetInt("trapStat", trapStat);
		PlayerPrefs.SetInt("firstStat", firstStat);
		PlayerPrefs.SetInt("firstSkill", firstSkill);
		PlayerPrefs.SetInt("firstCombo", firstCombo);
		PlayerPrefs.SetInt("firstRange", firstRange);
		PlayerPrefs.SetInt("firstSpeed", firstSpeed);
		PlayerPrefs.SetInt("firstDamage", firstDamage);
		PlayerPrefs.SetInt("audioMode", audioMode);
		PlayerPrefs.Save();
	}
}
