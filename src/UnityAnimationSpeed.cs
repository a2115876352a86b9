using UnityEngine;

public class UnityAnimationSpeed : MonoBehaviour {
	//adjust this in inspector for global manipulation
	public float speed = 1f;

	void Start(){
		//Set animation speed assuming that animation name is same as clip name
		if (GetComponent<Animation> () != null) {
			// Only the default clip's state is changed; objects without Animation keep their
			// speed.
			GetComponent<Animation>() [GetComponent<Animation> ().clip.name].speed = speed;
		}
	}
}
