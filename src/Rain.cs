/*
 * Respawns a falling drop at a random height once it drops below y 33, with a new downward speed
 * of 84 to 104.
 */
using UnityEngine;

public class Rain : MonoBehaviour {

	public PixelMover pixelMove;
	private float shiftBucket;
	private void Update () {
		if(transform.localPosition.y < 33){
			transform.localPosition = new Vector3(Random.value*330+80,Random.value*300+300,0);
			shiftBucket -= Random.value * 10 + 1;
			pixelMove.velocity.y = -(Random.value*20+84);
			pixelMove.BuildSpeed();
		}
		shiftBucket += Time.deltaTime;
	}
}
