/*
 * Jitters an object's local position randomly within plus or minus power on each axis every frame
 * until duration runs out. It then restores the position captured by AddEffectTo and removes only
 * this component.
 */
using UnityEngine;

public class ShakingEffect : MonoBehaviour {
	
	public Transform owner;
	public Vector3 ownerOriginPosition;
	
	public Vector3 power;
	
	public float duration;
	
	// Update is called once per frame
	public void Update () {
		duration -= Time.deltaTime;
		
		if( duration <= 0 ) {
			owner.localPosition = ownerOriginPosition;
			Destroy(this);
			
		} else {
			// Each frame's offsets are drawn afresh from the stored origin, so the shake never
			// drifts.
			owner.localPosition = new Vector3( 
				ownerOriginPosition.x + Random.Range(-power.x, power.x),
				ownerOriginPosition.y + Random.Range(-power.y, power.y),
				ownerOriginPosition.z + Random.Range(-power.z, power.z)
			);
			
		}
	}
	
	public static ShakingEffect AddEffectTo( GameObject go, Vector3 power, float duration ) {
		ShakingEffect effect = go.AddComponent<ShakingEffect>();
		effect.owner = go.transform;
		effect.ownerOriginPosition = go.transform.localPosition;
		effect.power = power;
		effect.duration = duration;
		return effect;
	}
}
