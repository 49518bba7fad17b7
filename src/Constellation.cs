/*
 * Shows one constellation sprite for a game event and reports when the ship stops under it.
 * SetConstellation picks the event's frame, places the sprite and runs FadeIn, which raises the
 * constellation tint to 0.75, then zeroes alpha and sets active. While active, Update raises alpha
 * as the ship comes within 10 units, and once alpha reaches 1 with the ship's x velocity at zero
 * it invokes onTrigger with the event. FadeOut clears active and fades everything out.
 */
using UnityEngine;
using System.Collections;

public class Constellation : MonoBehaviour {

	public RagePixelSprite constellation;
	public RagePixelSprite[] glow;
	public int startFrame;

	public GameObject ship;
	public System.Action<GameEvent> onTrigger;

	private GameEvent currEvent;

	public bool active;

	public float alpha;

	private void Start () {
	
	}

	public void SetConstellation(GameEvent ge){
		constellation.GoToFrame(ge.frame);
		// The y position is random in [-23, -13).
		constellation.transform.localPosition = new Vector3(-23,Random.value*10-23,4);
		currEvent = ge;
		alpha = 0;
		StartCoroutine(FadeIn());
	}

	private void Update () {
		if(!active)
			return;
		bool update = false;
		if(Mathf.Abs(ship.transform.position.x - transform.position.x) < 10){
			if(alpha <1f){
				alpha+=Time.deltaTime * .5f;
				update = true;
			}else{
				if(onTrigger != null && ship.GetComponent<PixelMover>().velocity.x == 0)
					onTrigger.Invoke(currEvent);
			}
		}else{
			if(alpha > 0){
				alpha-=Time.deltaTime;
				update = true;
			}
		}
		if(update){
			alpha = Mathf.Clamp01(alpha);
			UpdateAlpha();
		}
	}
	private void UpdateAlpha(){
		foreach(RagePixelSprite rps in glow)
			rps.SetTintColor(new Color(1,1,1,alpha));
		// The constellation stays at least 0.75 opaque: alpha 0 gives 0.75, and alpha 0.125 or
		// more gives 1.
		constellation.SetTintColor(new Color(1,1,1,Mathf.Clamp01(alpha*2+0.75f)));
	}

	public IEnumerator FadeOut(){
		active = false;
		while(alpha > 0){
			alpha-=Time.deltaTime;
			UpdateAlpha();
			yield return new WaitForEndOfFrame();
		}
		alpha = .75f;
		while(alpha > 0){
			alpha -= Time.deltaTime;
			constellation.SetTintColor(new Color(1,1,1,alpha));
			yield return new WaitForEndOfFrame();
		}
	}
	public IEnumerator FadeIn(){
		while(alpha < .75f){
			alpha+=Time.deltaTime;
			constellation.SetTintColor(new Color(1,1,1,alpha));
			yield return new WaitForEndOfFrame();
		}
		alpha = 0;
		UpdateAlpha();
		active = true;
	}
}
