/*
 * Tweens its GameObject to posTo over the set time with the chosen easing.
 */
using UnityEngine;

public class MoveTo : MonoBehaviour
{
    public float time;
    public Vector3 posTo;

    public iTween.EaseType type;
    
    void Start ()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("position", posTo, "time", time, "easetype", type));
	}
}
