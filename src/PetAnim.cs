/*
 * Drives a pet's legacy Animation clips from its PetController and NavMeshAgent. Start puts idle,
 * attack and run clips on layers 1, 2 and 3 and sets their speeds. Each frame, Update plays a
 * random attack clip while the controller reports an attack, and fades the run clip in or out by
 * whether the agent is moving.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PetAnim : MonoBehaviour
{
    public float runSpeed;
    public float attackSpeed;
    public float idleSpeed;
    private string attack;
    private Animation anim;
    private UnityEngine.NavMeshAgent navComponent;
    private PetController petController;
    public PetAnim()
    {
        runSpeed = 1;
        attackSpeed = 1;
        idleSpeed = 1;
    }
    public virtual void Start()
    {
        navComponent = ((UnityEngine.NavMeshAgent)GetComponent(typeof(UnityEngine.NavMeshAgent)));
        petController = ((PetController)GetComponent(typeof(PetController)));
        anim = GetComponent<Animation>();
        anim["Idle"].layer = 1;
        anim["Barking"].layer = 2;
        anim["Jump"].layer = 2;
        anim["Play"].layer = 2;
        anim["Run"].layer = 3;
        anim["Idle"].speed = idleSpeed;
        // Run speed follows the agent speed: agent speed 3.5 with runSpeed 1 gives 1.75.
        anim["Run"].speed = ((navComponent.speed * runSpeed) / 2);
        anim["Barking"].speed = attackSpeed;
        anim["Jump"].speed = attackSpeed;
        anim["Play"].speed = attackSpeed;
        anim.Play("Idle");
    }
    public virtual IEnumerator Attack()
    {
        // Picks roughly one third each: below 0.33 Barking, above 0.67 Jump, otherwise Play.
        float hand = UnityEngine.Random.value;
        if (hand < .33f) attack = "Barking";
        else if (hand > .67f) attack = "Jump";
        else attack = "Play";
        anim.CrossFade(attack, .2f);
        // Waits for the clip length scaled by attack speed: a 1-second clip at attackSpeed 2 waits
        // 0.5 seconds.
        yield return new WaitForSeconds(anim[attack].clip.length / attackSpeed);
    }
    public virtual void Update()
    {
        if (petController.IsAttacking()) StartCoroutine(Attack());
        if (petController.IsMoving()) anim.CrossFade("Run", .2f);
        else anim.Blend("Run", 0, .2f);
    }
}
