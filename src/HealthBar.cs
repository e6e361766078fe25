/*
 * Drives a world-space health bar that faces away from the camera, scales its fill to the target's
 * life fraction every quarter second, and shows damage numbers from a small pool of text objects.
 * Awake classifies the target by tag, caches its controller and builds the pool. FixedUpdate
 * counts down and refreshes the bar. ShowDamage reuses the first inactive pooled object.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class HealthBar : MonoBehaviour {
    public GameObject healthObject;
    public GameObject damageObject;
    public GameObject target;
    /// <summary>
    /// The type is 1 for a Player tag, 2 for Target and 3 for Hire, and stays 0 for any other tag;
    /// only 2 and 3 change the bar.
    /// </summary>
    private int type;
    private float updateInterval;
    private UnityScript.Lang.Array damageList;
    private EnemyController enemyController;
    private HireController hireController;

    public virtual void Awake()
    {
        if (this.target.gameObject.CompareTag("Player"))
        {
            this.type = 1;
        }
        else
        {
            if (this.target.gameObject.CompareTag("Target"))
            {
                this.type = 2;
            }
            else
            {
                if (this.target.gameObject.CompareTag("Hire"))
                {
                    this.type = 3;
                }
            }
        }
        if (this.type == 2)
        {
            this.enemyController = (EnemyController)this.target.GetComponent(typeof(EnemyController));
        }
        else
        {
            if (this.type == 3)
            {
                this.hireController = (HireController)this.target.GetComponent(typeof(HireController));
            }
        }
        // With two pooled texts, at most two damage numbers can be shown at once.
        this.PoolDamage(2);
    }

    public virtual void PoolDamage(int amount)
    {
        // Each call replaces the list, so objects pooled earlier are no longer tracked.
        this.damageList = new UnityScript.Lang.Array();
        for (int x = 0; x < amount; x++)
        {
            GameObject damage = Instantiate(this.damageObject);
            damage.SetActive(false);
            damage.transform.SetParent(this.transform);
            this.damageList.Add(damage);
        }
    }

    public virtual void FixedUpdate()
    {
        if (this.updateInterval > 0)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step. With a 0.02 s step, 0.25
            // runs out after 13 steps and the bar refreshes on the next one.
            this.updateInterval -= Time.deltaTime;
        }
        else
        {
            this.UpdateBar();
        }
    }

    public virtual void Update()
    {
        // Aiming at the camera's position mirrored through the bar points its forward axis away
        // from the camera, along the camera-to-bar line.
        this.transform.LookAt(2 * this.transform.position - Camera.main.transform.position);
    }

    public virtual void UpdateBar()
    {
        this.updateInterval = 0.250f;
        if (this.type == 2)
        {
            // The fraction becomes the fill's x scale. For example, life 30 of curMaxLife 120
            // gives 0.25, a quarter-width bar.
            float decimalLife = this.enemyController.life / this.enemyController.curMaxLife;
            Vector3 healthTransform = this.healthObject.transform.localScale;
            healthTransform.x = decimalLife;
            this.healthObject.transform.localScale = healthTransform;
        }
        else
        {
            if (this.type == 3)
            {
                float decimalLife = this.hireController.life / this.hireController.curMaxLife;
                Vector3 healthTransform = this.healthObject.transform.localScale;
                healthTransform.x = decimalLife;
                this.healthObject.transform.localScale = healthTransform;
            }
        }
    }

    public virtual void ShowDamage(string amount)
    {
        // Uses the first inactive pooled object; if every one is already active, the damage is not
        // shown.
        for (int x = 0; x < damageList.length; x++)
        {
            GameObject damageActive = this.damageList[x] as UnityEngine.GameObject;
            if (!damageActive.activeSelf)
            {
                damageActive.transform.position = this.transform.position;                    // Atribui a posição para o dano
                damageActive.transform.rotation = this.transform.rotation;                      // Atribui a rotação para o dano
                UnityEngine.UI.Text damageText = (UnityEngine.UI.Text)damageActive.GetComponent(typeof(UnityEngine.UI.Text));  // Pega o texto do objeto dano
                damageText.text = amount;                                   // Atribui o valor atual do dano no Texto do dano
                damageActive.SetActive(true);                               // Ativa o dano
                break;
            }
        }
    }
}
