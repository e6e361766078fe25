/*
 * Handles pickup items: when the player touches one, its type decides the effect, after which it
 * plays the item sound and hides itself. Type 1 heals the player and every Hire-tagged object with
 * a HireController. Type 2 restores mana. Type 3 raises a stat and adds a fixed heal and mana.
 * Type 4 cuts the leader's cooldown and heals hires. A one-second delay after enabling stops an
 * instant pickup, and an unused item hides itself after 40 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ItemPropertise : MonoBehaviour
{
    public int type;
    public float amount;
    private float coolDown;
    private GameObject player;
    private GameObject leader;
    private PlayerController playerController;
    private HireController leaderController;
    private SoundController sound;
    public ItemPropertise()
    {
        amount = 50;
        coolDown = 1;
    }
    public virtual void Awake()
    {
        player = GameObject.FindWithTag("Player");
        playerController = ((PlayerController)player.GetComponent(typeof(PlayerController)));
        // The leader is read once here, so type 4 items act on whichever leader was set when this
        // item woke.
        leader = playerController.leader;
        leaderController = ((HireController)leader.GetComponent(typeof(HireController)));
        sound = ((SoundController)Camera.main.GetComponent(typeof(SoundController)));
    }
    public virtual void OnEnable()
    {
        // Set on each enable because the pooled copy is reused; the timer only runs down while the
        // item is active.
        coolDown = 1;
        // Unity stops this coroutine when the item is deactivated, so picking the item up ends the
        // 40-second timer, and a new timer starts on the next enable.
        StartCoroutine(AutoDisable());
    }
    public virtual IEnumerator AutoDisable()
    {
        yield return new WaitForSeconds(40);
        gameObject.SetActive(false);
    }
    public virtual void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject == player && coolDown <= 0)
        {
            // Any other type value grants nothing, but the sound still plays and the item still
            // hides.
            if (type == 1)
            {
                playerController.ApplyHeal(amount);
                GameObject[] hires = GameObject.FindGameObjectsWithTag("Hire");
                foreach (GameObject hire in hires)
                {
                    HireController hireController = ((HireController)hire.GetComponent(typeof(HireController)));
                    // Objects tagged Hire that lack a HireController get nothing, since
                    // GetComponent returns null for them.
                    if (hireController) hireController.ApplyHeal(10);
                }
            }
            else if (type == 2) playerController.RegenMana(amount);
            else if (type == 3)
            {
                playerController.GainStat(amount);
                playerController.ApplyHeal(20);
                playerController.RegenMana(20);
            }
            else if (type == 4)
            {
                leaderController.ReduceCD(amount);
                GameObject[] hires = GameObject.FindGameObjectsWithTag("Hire");
                foreach (GameObject hire in hires)
                {
                    HireController hireController = ((HireController)hire.GetComponent(typeof(HireController)));
                    if (hireController) hireController.ApplyHeal(20);
                }
            }
            sound.EventItem();
            gameObject.SetActive(false);
        }
    }
    public virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so the delay counts real
        // seconds.
        if (coolDown > 0) coolDown -= Time.deltaTime;
    }
}
