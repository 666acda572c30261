using UnityEngine;

public class PearlCrab : MonoBehaviour {
	
	private PearlTrick trick;
	
	// Use this for initialization
	void Start () {
		// Assumes the crab is a direct child of the trick object; otherwise trick stays null and
		// triggers are ignored.
		trick = transform.parent.GetComponent<PearlTrick>();
	}
	
	/* 
	 * Событие входа в область коллайдера
	 */
	void OnTriggerEnter(Collider col){
		if (col != null && trick != null && col.tag=="Player"){
			trick.evading=true;
			trick.checkEscapePath();
		}
	}
	
	/*
	 * событие выхода из области коллайдера
	 */
	void OnTriggerExit(Collider col){
		if (col != null && trick != null && col.tag=="Player"){
			trick.evading=false;
		}
	}
	
	void OnTriggerStay(Collider col)
 {
     // Repeats the enter logic every frame while the player stays inside, re-running the
     // escape-path check.
     OnTriggerEnter(col);
 }
	
	
}
