using UnityEngine;
using Holoville.HOTween;

public class GrowAppearEffect : MonoBehaviour {

	public Transform target; 
	
	// Use this for initialization
	void Start () {
		// Scales up from zero to the current scale over one second, overshooting slightly.
		HOTween.From(target, 1f, new TweenParms ()
		            .Prop("localScale", Vector3.zero)
		            .Ease(EaseType.EaseOutBack)
		            );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
