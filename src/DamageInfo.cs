/*
 * Moves this object up one unit per second for about half a second after each enable, then
 * deactivates it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DamageInfo  : MonoBehaviour{
public virtual void  OnEnable (){ StartCoroutine(Animate());}
public virtual   IEnumerator  Animate (){
  	
	float startMove = Time.time;

	// move up 
	while(Time.time<=startMove+0.5f){
		transform.Translate(0,Time.deltaTime, 0);
	    yield return null;
	}

	gameObject.SetActive(false);

}
}
