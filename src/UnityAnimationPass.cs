using UnityEngine;

public class UnityAnimationPass: MonoBehaviour
{

	void Start () {
		//Set every animation clip unique by passing random start time 
		Animation thisAnimation = GetComponent<Animation>();
		// Needs an Animation component with a default clip; the random time ranges from 0 to the
		// clip length.
		thisAnimation[thisAnimation.clip.name].time = Random.Range(0.0f, thisAnimation.clip.length);
	}
	
}
