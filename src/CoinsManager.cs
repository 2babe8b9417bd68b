/*
 * Empty component whose constructor, Start and Update contain no code.
 */
using UnityEngine;

public class CoinsManager : MonoBehaviour {

	public CoinsManager(){
	}


	private void Start(){
	}

	private void Update(){
	}
}
