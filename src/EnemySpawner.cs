using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level's trigger zone: the hero walking in starts its rounds of waves from the ItemPooler
/// spawn lists; clearing the last round saves progress and drops a stat pickup.
/// </summary>
[Serializable]
public class EnemySpawner : MonoBehaviour {
    public int spawnerID;
    [HideInInspector] public int round;
    public int rounds = 1;
    public float levelMultiplier = 1.0f;
    public int[] spawnList;
    public int[] spawnAmount;
    GameObject player;
    GameObject itemPool;
    UnityScript.Lang.Array[] spawnLists;
    List<EnemyController> roundList = new List<EnemyController>();
    SphereCollider spawnArea;
    SoundController sound;
    PlayerController playerController;
    PlayerInfo playerInfo;
    PlayerStats playerStats;
    ItemPooler itemPooler;

    public virtual void Awake () {
        player = GameObject.FindWithTag("Player");
        itemPool = GameObject.FindWithTag("Pool");
        playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
        playerInfo = (PlayerInfo)player.GetComponent(typeof(PlayerInfo));
        playerStats = (PlayerStats)player.GetComponent(typeof(PlayerStats));
        itemPooler = (ItemPooler)itemPool.GetComponent(typeof(ItemPooler));
        spawnArea = (SphereCollider)GetComponent(typeof(SphereCollider));
        sound = (SoundController)Camera.main.GetComponent(typeof(SoundController));
    }

    public virtual void OnTriggerEnter (Collider collision) {
        // Only the living hero, in no level yet, starts one.
        if (collision.gameObject == player && !playerController.IsDead() && !playerController.currentLevel) StartCoroutine(StartSpawner());
    }

    /// <summary>
    /// Runs the rounds while this is the hero's level; a revive at the leader leaves it and this
    /// stops at its next check.
    /// </summary>
    public virtual IEnumerator StartSpawner () {
        playerController.SetLevel(gameObject);
        if (playerStats.firstSkill == 0) {
            playerStats.firstSkill = 1;
            playerStats.Save();
            playerInfo.ShowInstruction(1);
        }
        // ItemPooler fills its lists in Start, so they are read here rather than in Awake.
        spawnLists = new UnityScript.Lang.Array[] { itemPooler.spawnList01, itemPooler.spawnList02, itemPooler.spawnList03,
            itemPooler.spawnList04, itemPooler.spawnList05, itemPooler.spawnList06, itemPooler.spawnList07, itemPooler.spawnList08,
            itemPooler.spawnList09, itemPooler.spawnList10, itemPooler.spawnList11, itemPooler.spawnList12 };

        round = 0;
        while (round < rounds) {
            round++;
            SpawnRound();
            // A round is over once all its enemies are dead; before another round they must also be
            // hidden, as the pools are small and a dying enemy is still in use. A round that got no
            // enemy is over at once.
            while (IsLevel() && !IsRoundOver(false)) yield return null;
            if (round < rounds) while (IsLevel() && !IsRoundOver(true)) yield return null;
            if (!IsLevel()) yield break;
        }
        StartCoroutine(EndSpawner(1));
    }

    public virtual void SpawnRound () {
        StartCoroutine(playerInfo.ShowLevel(this));
        StartCoroutine(sound.EventSpawn());
        roundList.Clear();
        for (int i = 0; i < spawnList.Length; i++) {
            UnityScript.Lang.Array enemyList = spawnLists[spawnList[i] - 1];
            int amount = spawnAmount[i];
            // Takes the first hidden enemies; a list with too few gives what it has.
            for (int j = 0; j < enemyList.length && amount > 0; j++) {
                GameObject enemy = (GameObject)enemyList[j];
                if (enemy.activeSelf) continue;
                EnemyController enemyController = (EnemyController)enemy.GetComponent(typeof(EnemyController));
                // EnemyController and EnemySkill read the multiplier on enable.
                enemyController.levelMultiplier = levelMultiplier;
                Vector3 spawnPoint = UnityEngine.Random.insideUnitSphere * spawnArea.radius;
                spawnPoint.y = 0;
                enemy.transform.position = transform.TransformPoint(spawnArea.center + spawnPoint);
                enemy.SetActive(true);
                itemPooler.CastFX(itemPooler.poolSpawnFX, enemy.transform.position);
                roundList.Add(enemyController);
                amount--;
            }
        }
    }

    /// <summary>
    /// Mode -2 (revive at the leader) abandons the level; mode 1 is a clear.
    /// </summary>
    public virtual IEnumerator EndSpawner (int mode) {
        playerController.SetLevel(null);
        playerController.Debuff();
        if (mode == -2) {
            // The dead ones hide themselves.
            foreach (EnemyController enemyController in roundList) {
                if (enemyController.gameObject.activeSelf && !enemyController.IsDead()) enemyController.gameObject.SetActive(false);
            }
            yield break;
        }
        // The hidden level (100 and up) ends the game instead of counting as progress.
        if (spawnerID >= 100) {
            sound.EventEnd();
            playerInfo.EndGame();
            yield break;
        }
        StartCoroutine(playerInfo.ShowLevelComplete());
        sound.EventWin();
        itemPooler.CastFX(itemPooler.poolStatObject, transform.TransformPoint(spawnArea.center + new Vector3(0, 0.5f, 0)));
        playerInfo.ShowExtraPoint();
        // Replaying an earlier level keeps the progress; the gate opens at exactly 36.
        if (spawnerID > playerStats.progress) {
            playerStats.progress = spawnerID;
            playerStats.Save();
        }
    }

    public virtual bool IsLevel () { return playerController.currentLevel == gameObject; }

    public virtual bool IsRoundOver (bool hidden) {
        foreach (EnemyController enemyController in roundList) {
            if (enemyController.gameObject.activeSelf && (hidden || !enemyController.IsDead())) return false;
        }
        return true;
    }
}
