/*
 * Animates a loading label by appending a cycling number of dots every half second, until
 * FinishLoading stops it and destroys the object half a second later.
 */
using UnityEngine;

public class NowLoadingView : MonoBehaviour {
	public tk2dTextMesh nowLoadingLabel;
	private int numberOfDots;
	
	public int maxDotNumbers = 5;
	public string nowLoadingText = "Now Loading";
	
	// Use this for initialization
	void Start () {
		nowLoadingLabel.text = nowLoadingText;
		nowLoadingLabel.Commit();
		
		InvokeRepeating("UpdateNowLoading", .5f, .5f);
	}
	
	private void UpdateNowLoading() {
		numberOfDots ++;
		// With the default of 5, the count runs 1, 2, 3, 4, 0, so at most four dots show.
		numberOfDots %= maxDotNumbers;
		
		nowLoadingLabel.text = nowLoadingText;
		for( int i = 0; i < numberOfDots; i++ ) {
			nowLoadingLabel.text += ".";
		}
		nowLoadingLabel.Commit();
	}
	
	public void FinishLoading() {
		CancelInvoke("UpdateNowLoading");
		Destroy( this.gameObject, .5f );
	}
}
