/*
 * Drives a legacy Animation component for one of three character kinds by polling that character's
 * controller every frame. Start caches the nav agent and the matching controller, puts the clips
 * on layers, sets their speeds and plays the idle clip. Update maps the controller's attacking,
 * comboing, moving, hurt and dead states onto playback, starting the Attack and Combo coroutines
 * for timed swings.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimController  : MonoBehaviour{
/// <summary>
/// 1 selects the player controller, 2 the hire controller and 3 the enemy controller; Start and
/// Update branch on it, so any other value leaves every controller unset and Update skips all
/// playback.
/// </summary>
public 	int character ;
public 	float runSpeed  =  1.0f;
public 	float attackSpeed  =  1.0f;
public 	float idleSpeed  =  1.0f;
private   int comboStep  =  1;
private   bool comboing ;
private 	string attack ;
private 	Animation anim ;
private 	NavMeshAgent navComponent ;
private 	PlayerController playerController ;
private 	HireController hireController ;
private 	EnemyController enemyController ;

public virtual void  Start (){
	navComponent  =  (NavMeshAgent)GetComponent(typeof(NavMeshAgent));

	if(character==1){
		playerController  =  (PlayerController)GetComponent(typeof(PlayerController));
	}
	else if(character==2){
		hireController  =  (HireController)GetComponent(typeof(HireController));
	}
	else if(character==3){
		enemyController  =  (EnemyController)GetComponent(typeof(EnemyController));
	}

	anim  =  GetComponent<Animation>();
	// Higher layers take precedence in the legacy Animation system, so die outranks hurt, hurt
	// outranks run, run outranks the attacks and everything outranks ready.
	anim["ready"].layer=1;
	anim["attack 01"].layer=3;
	anim["attack 02"].layer=3;
	anim["attack 03"].layer=3;

	if(character==1){
		anim["combo 01"].layer=3;
		anim["combo 02"].layer=3;
		anim["combo 03"].layer=3;
	}

	anim["run"].layer=4;
	anim["hurt"].layer=5;
	anim["die"].layer=6;

	anim["ready"].speed=idleSpeed;
	// Run playback scales with agent speed: an agent speed of 4 with runSpeed 1 plays the run clip
	// at speed 2.
	anim["run"].speed=navComponent.speed*runSpeed/2;
	anim["attack 01"].speed=attackSpeed;
	anim["attack 02"].speed=attackSpeed;
	anim["attack 03"].speed=attackSpeed;
	anim["hurt"].speed=0.6f;

	anim.Play("ready");
}
     
public virtual IEnumerator  Attack (){
	
	float hand = Random.value;
	if (hand <0.33f) 
		attack = "attack 01";
	else
		if (hand > 0.67f)
		{
			attack = "attack 02";
		}
		else
		{
			attack = "attack 03";
		}
    
	anim.Stop(attack);
	anim.Play(attack);
	
	// The wait matches the clip's real duration at the changed rate, so a 1.2 second clip at
	// attackSpeed 2 waits 0.6 seconds.
	yield return new WaitForSeconds(anim[attack].clip.length/attackSpeed);

}

public virtual IEnumerator  Combo (){
	// The flag stops a second combo coroutine from starting while one is still waiting.
	if(comboing) yield break;
	
	comboing=true;
	
		if(comboStep==1)	attack = "combo 01";
		if(comboStep==2)	attack = "combo 02";
		if(comboStep==3)	attack = "combo 01";
		if(comboStep==4)	attack = "combo 03";
		
		anim.Stop(attack);
		anim.Play(attack);
		yield return new WaitForSeconds(playerController.attackSpeed*0.25f);
		anim.Blend(attack,0,0.2f);

		comboStep++;
		if(comboStep>4) comboStep=1;

	comboing=false;
}

public virtual void  Hurt (){
	anim.Stop("hurt");
	anim.CrossFade("hurt",0.15f);
}

public virtual void  Update (){

	if(character==1){ // player
		if(playerController.IsAttacking())
		   StartCoroutine(Attack());

		if(playerController.IsComboing())
		   StartCoroutine(Combo());

		if(playerController.IsMoving())
			anim.CrossFade("run",0.2f);
		else
			anim.Blend("run",0,0.2f);

		if(playerController.IsHurt())
		   Hurt();

		if(playerController.IsDead())
			anim.Play("die");
		else
			anim.Stop("die");

	}else if(character==2){ // hire
		
		if(hireController.IsAttacking())
			StartCoroutine(Attack());

		if(hireController.IsMoving())
			anim.CrossFade("run",0.2f);
		else
			anim.Blend("run",0,0.2f);

		if(hireController.IsHurt())
			Hurt();

		if(hireController.IsDead())
			anim.Play("die");
		else
			anim.Stop("die");

	}else if(character==3){ // enemy
		
		if(enemyController.IsAttacking())
			StartCoroutine(Attack());

		if(enemyController.IsMoving())
			anim.CrossFade("run",0.2f);
		else
			anim.Blend("run",0,0.2f);

		if(enemyController.IsHurt())
			Hurt();

		if(enemyController.IsDead())
			anim.Play("die");
		else
			anim.Stop("die");
	}
}
}
