/*
 * A floating score label taken from an object pool. Create places and fills it, StartEffect raises
 * it 16 units, and it returns itself to the pool after 1.35 seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class ABLScorePopupText : MonoBehaviour {
	public tk2dTextMesh textMesh;
	private Color color;
	
	void Prepare( int count, int amount, int combo ) {
		// The colour follows count: up to 3 is green, 4 to 6 is yellow, and 7 or more is red.
		if( count <= 3 ) {
			textMesh.color = new Color( 0f, 1f, 0f, 1f );
				
		} else if( count > 3 && count < 7 ) {
			textMesh.color = new Color( 1f, 1f, 0f, 1f );
			
		} else {
			textMesh.color = new Color( 1f, 0f, 0f, 1f );
		}
				
		// Thousands are grouped, so an amount of 1500 with combo 3 reads "1,500 x 3" under a
		// comma-grouping culture; a combo of 1 or less adds nothing.
		textMesh.text = string.Format("{0:n0}", amount);
		if( combo > 1 ) {
			textMesh.text += " x " + combo.ToString();
		}
		
		textMesh.Commit();
		
		color = textMesh.color;
		
	}
	
	public void StartEffect() {
		HOTween.Complete( this.transform );
		HOTween.To( this.transform, .75f, new TweenParms().NewProp("localPosition", new Vector3( transform.localPosition.x, transform.localPosition.y + 16, -10) ).Ease(EaseType.EaseOutQuad));
		Invoke("ReturnToPool", 1.35f);
	}

	void ReturnToPool() {
		ObjectPoolManager.Pool.PoolObject(this.gameObject);
	}
	
	public static ABLScorePopupText Create(Transform parent, float x, float y, int count, int amount, int combo) {
		GameObject go = ObjectPoolManager.Pool.GetObjectForType("ScorePopupText", false);
		ABLScorePopupText p = go.GetComponent<ABLScorePopupText>();
		
		p.transform.parent = parent;
		p.transform.localPosition = new Vector3( x, y, -10 );
		p.Prepare(count, amount, combo);
		p.StartEffect();
		
		return p;
	}
}
