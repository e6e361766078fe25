/*
 * Runs a spawned skill or trap object whose behaviour is chosen by trapType: types up to 4 damage
 * objects on the Enemy layer, 5 heals allies, and 6 or above damage the player or hires. The
 * caster sets the attacker and multiplier, which builds the damage array once, and OnEnable resets
 * the timer and cast position each time the object is enabled. Update runs the movement routine
 * for the type every frame, and each routine deactivates the object after a fixed delay or once it
 * has grown near its target size.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AutoSkill  : MonoBehaviour{
public 	int trapType ;
private 	float rangeSpeed  =  1.0f;
private 	float skillMultiplier  =  1.0f;
private 	float currentTime ;
private 	GameObject player ;
private 	GameObject attacker ;
private 	object  [] damageInfo;
private 	Vector3 castPos ;
private 	PlayerController playerController ;
private 	HireController hireController ;
private 	EnemyController enemyController ;

public virtual void  Awake (){
	player = GameObject.FindWithTag("Player");
	playerController  =  (PlayerController)player.GetComponent(typeof(PlayerController)) ;
}

public virtual void  OnEnable (){
	currentTime = 0;
	castPos = transform.position;
}

public virtual void  OnTriggerEnter ( Collider collision  ){
	if(collision.gameObject.layer == LayerMask.NameToLayer("Enemy")){

		// Type 5 does nothing to enemies; types up to 4 hand the prebuilt damage array to a living
		// enemy's damage coroutine.
		if(trapType<=4){ // attack
			enemyController  =  (EnemyController)collision.gameObject.GetComponent(typeof(EnemyController)) ;
			if(!enemyController.IsDead())
			   StartCoroutine(enemyController.ApplyDamage(damageInfo));
		}

	}else 
	if(collision.gameObject.layer == LayerMask.NameToLayer("Ally")){

		if(trapType>=6){ // attack
			// The player is matched by reference to the tagged object found in Awake; any other
			// ally is treated as a hire.
			if(collision.gameObject==player){
				if(!playerController.IsDead())
			       StartCoroutine(playerController.ApplyDamage(damageInfo));

			}else{
				hireController  =  (HireController)collision.gameObject.GetComponent(typeof(HireController)) ;
				if(!hireController.IsDead())
			       StartCoroutine(hireController.ApplyDamage(damageInfo));
			}
		}else if(trapType==5){ // heal and mana regen
			if(collision.gameObject==player){
				// Heal and mana scale as (multiplier+3)/4, so multiplier 1 gives 12 health and 6
				// mana and multiplier 5 gives 24 and 12.
				playerController.ApplyHeal(12*((skillMultiplier+3)/4));
				playerController.RegenMana(6*((skillMultiplier+3)/4));
			}else{
				hireController  =  (HireController)collision.gameObject.GetComponent(typeof(HireController)) ;
				hireController.ApplyHeal(12*((skillMultiplier+3)/4));
			}
		}
	}
}

/// <summary>
/// Builds the damage array once per multiplier change and captures the current attacker, so
/// SetAttacker must come before SetSkillMultiplier for the array to carry it; type 5 and unknown
/// types leave the array as it was.
/// </summary>
public virtual void  CalculateDamage (){

	if(trapType==1)
		damageInfo = new object  [] { attacker, 60f*skillMultiplier, 0f,0f, 0f, 0f, 10f, 0.3f } ;
	else if(trapType==2)
		damageInfo = new object  [] { attacker, 0f,0f,0f, 4f, 20f*skillMultiplier, 0f, 0.1f } ;
	else if(trapType==3)
		damageInfo = new object  [] { attacker, 40f*skillMultiplier, 5f, 1f,  0f, 0f, 0f, 0.2f } ;
	else if(trapType==4)
		damageInfo = new object  [] { attacker, 25f*skillMultiplier, 0f,0f, 0f, 0f, 0f, 0f } ;
	else if(trapType==6)
		damageInfo = new object  [] { attacker, 0f, 0f, 0f, 1f, 10f*skillMultiplier, 0f, 0f } ;
	else if(trapType==7)
		damageInfo = new object  [] { attacker, 10*skillMultiplier, 0f, 0f, 0f, 0f, 0f, 0f } ;

}

public virtual void  SetSkillMultiplier ( float amount  ){
	skillMultiplier = amount;
	CalculateDamage();
}

public virtual void  SetRangeSpeed ( float amount  ){
	rangeSpeed = amount;
}

public virtual void  SetAttacker ( GameObject  @object  ){
	attacker = @object;
}

public virtual   IEnumerator  AnimateTrap01 (){

	Vector3 originalScale = transform.localScale;
	Vector3 destinationScale = new Vector3(8,8,8);

	currentTime+=Time.deltaTime;
	transform.Translate(0,0,6*Time.deltaTime);
	transform.localScale = Vector3.Lerp(originalScale, destinationScale, currentTime*0.5f);
	yield return new WaitForSeconds(1);
	gameObject.SetActive(false);

}

public virtual   IEnumerator  AnimateTrap02 (){
  	
	currentTime+=Time.deltaTime*8;
	float x = Mathf.Sin(currentTime)*2;
	float z = Mathf.Cos(currentTime)*2;
	// Orbits the player at radius 2, advancing 8 radians per second, so the trap follows the
	// player as it moves.
	transform.position = new Vector3(player.transform.position.x+x,player.transform.position.y,player.transform.position.z+z);
	transform.localScale  = new Vector3(2,2,2);
    yield return new WaitForSeconds(5);
	gameObject.SetActive(false);

}

public virtual void  AnimateTrap03 (){

	Vector3 originalScale = transform.localScale;
	Vector3 destinationScale = new Vector3(12,12,12);
	
	currentTime+=Time.deltaTime;
	// Because the start scale is the current scale, each frame closes currentTime*0.05 of the
	// remaining gap; at 20 seconds that factor reaches 1 and the scale hits 12 exactly, but the
	// check at 11.88 ends it sooner.
	transform.localScale = Vector3.Lerp(originalScale, destinationScale, currentTime*0.05f);
	
	if(transform.localScale.y > destinationScale.y*0.99f)
       gameObject.SetActive(false);
}

public virtual   IEnumerator  AnimateTrap04 (){

	// rangeSpeed only affects this type, multiplying a forward speed of 8 units per second.
	transform.Translate(0,0,8*Time.deltaTime*rangeSpeed);
	yield return new WaitForSeconds(0.8f);
	gameObject.SetActive(false);

}

public virtual void  AnimateTrap05 (){

	Vector3 originalScale = transform.localScale;
	Vector3 destinationScale = new Vector3(10,10,10);
	
	currentTime+=Time.deltaTime;
	transform.localScale = Vector3.Lerp(originalScale, destinationScale, currentTime*0.05f);
	
	if(transform.localScale.y > destinationScale.y*0.99f)
       gameObject.SetActive(false);
}

public virtual   IEnumerator  AnimateTrap06 (){
  
	currentTime+=Time.deltaTime*3;
	float x = Mathf.Sin(currentTime)*1.5f;
	float z = Mathf.Cos(currentTime)*1.5f;
	transform.position = new Vector3(castPos.x+x,castPos.y,castPos.z+z);
	transform.localScale  = new Vector3(3,3,3);
    yield return new WaitForSeconds(5);
	gameObject.SetActive(false);

}

public virtual   IEnumerator  AnimateTrap07 (){
	yield return new WaitForSeconds(1);
	gameObject.SetActive(false);
}

public virtual void  Update (){

	// start the corresponding animation
	if(trapType==1)
	   StartCoroutine(AnimateTrap01());
	else if(trapType==2)
	   StartCoroutine(AnimateTrap02());
	else if(trapType==3)
		AnimateTrap03();
	else if(trapType==4)
	   StartCoroutine(AnimateTrap04());
	else if(trapType==5)
		AnimateTrap05();
	else if(trapType==6)
	   StartCoroutine(AnimateTrap06());
	else if(trapType==7)
	   StartCoroutine(AnimateTrap07());
}
}
