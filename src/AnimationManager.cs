using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// animation manager manages the animations of the sprites
public class AnimationManager : Manager
{
	// ensure singleton
	private static AnimationManager instance;
	/// <summary>
	/// Resolved lazily through Manager.GetInstance, which reuses or creates a game object named
	/// after this type.
	/// </summary>
	public static AnimationManager Instance 
	{
		get 
		{
			return GetInstance<AnimationManager>( ref instance ) ;
		}
		private set{}
	}
	// get references to all the scene sprites
	private List<RagePixelSprite> sprites;
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	protected override void Init ()
	{
		sprites = new List<RagePixelSprite> ();
	}
	// clear the scene of sprites
	public void Clear()
	{
		// Stopping coroutines first ends RepeatAnimation loops, which otherwise never finish on
		// their own.
		StopAllCoroutines();
		sprites = new List<RagePixelSprite> ();
	}
	// when scene starts, get references to all the sprites there
	public void SetSprites( List<RagePixelSprite> incomingSprites )
	{
		// Items are copied into a new list, so later changes to the caller's list do not change
		// this one.
		sprites = new List<RagePixelSprite>();
		foreach ( RagePixelSprite sprite in incomingSprites ) {
			sprites.Add( sprite );
		}
	}
	// find all the sprites on screen with a given name
	public RagePixelSprite[] FindSpritesWithName( string name )
	{
		List<RagePixelSprite> matches = new List<RagePixelSprite> ();
		foreach(RagePixelSprite sprite in sprites){
			// Destroyed sprites compare equal to null in Unity and are skipped. Names must match
			// exactly, including case.
			if(sprite != null && sprite.gameObject.name.Equals(name)){
				matches.Add(sprite);
			}
		}

		return matches.ToArray();
	}
	// starts an animation, based on a ton of input parameters
	public void NewAnimation(string target, string name, float duration, bool random, float randomMin, float randomMax, string audioClip, int mode = -1){
		// random means that the animation should repeat between random numbers
		if (random) {
			// Random takes precedence over duration. A zero duration with random off plays the
			// animation once.
			StartCoroutine (RepeatAnimation (target, name, randomMin, randomMax, audioClip));
		} else if (duration != 0) {
			// duration means that the animation should only last x number of seconds
			StartCoroutine(CapAnimationLength(target, name, duration, audioClip));
		} else {
			// plays the audio effect and the animation once
			AudioManager.Instance.PlaySound(audioClip);
			PlayAnimation (target, name, mode);
		}
	}
	// plays an animation once
	public void PlayAnimation(string target, string anim, int mode = -1)
	{
		foreach(RagePixelSprite sprite in FindSpritesWithName(target)){
			sprite.PlayNamedAnimation(anim);
		}

	}
	// plays an animation over and over for a given number of seconds
	public IEnumerator CapAnimationLength( string target, string anim, float duration, string clip)
	{
		// find the sprites to animate and play it
		RagePixelSprite[] targetSprites = FindSpritesWithName(target);
		foreach (RagePixelSprite sprite in targetSprites) {
			sprite.PlayNamedAnimation(anim);
		}

		// The returned channel is kept so that only this clip is stopped when the time runs out.
		int currChannel = AudioManager.Instance.PlaySound (clip);

		// wait until the duration is up, then stop the loop
		float timeBucket = duration;
		// Counts the duration down by frame time. For example, 1.5 seconds at 60 fps is about 90
		// frames.
		while( timeBucket > 0 ){	
			timeBucket -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// Sprites are looked up again by name, so matching sprites set after the start are also
		// stopped.
		foreach (RagePixelSprite sprite in FindSpritesWithName(target)) {
			sprite.StopAnimation();
		}

		// -1 means no channel played the clip, so there is nothing to stop.
		if (currChannel != -1)
			AudioManager.Instance.stopClipOnChannel(currChannel);

	}
	// play an animation on all objects with the scene
	public void PlayAnimationOnAllObjects( string anim )
	{
		// search for the animation in all sprites in the scene, if that sprite 
		// has the animation, play it
		foreach(RagePixelSprite sprite in sprites){
			// Destroyed sprites are skipped. Only animations in the sprite's current row are checked.
			if(sprite != null && sprite.GetCurrentRow().GetAnimationByName(anim) != null){
				sprite.PlayNamedAnimation(anim);
			}
		}
	}

	// takes a random amount of time between two integers and then waits, then plays animation
	public IEnumerator RepeatAnimation(string target, string anim, float randomMin, float randomMax, string audioClip)
	{
		RagePixelSprite[] targetSprites = FindSpritesWithName(target);
		// With no matching sprite at start the coroutine ends at once. Otherwise it loops until
		// StopAllCoroutines (Clear) or destruction ends it, always using the sprites found at
		// start.
		if (targetSprites.Length != 0) {
			// run forever
			while (true) {
				// play animation
				foreach (RagePixelSprite sprite in targetSprites) {
					sprite.PlayNamedAnimation (anim);
				}

				// play the audio
				AudioManager.Instance.PlaySound (audioClip);
				
				// wait
				float timeBucket = randomMin + Random.value * (randomMax - randomMin);
				// The wait is uniform between min and max. For example, min 2 and max 5 give 2 +
				// value * 3, which is 2 to 5 seconds.
				while( timeBucket > 0 ){	
					timeBucket -= Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}

	/// <summary>
	/// A zero duration tints at once. Any other value fades to the colour over that many seconds.
	/// </summary>
	public void SetColor( string target, Color color, float duration = 0 )
	{
		if (duration != 0) {
			StartCoroutine(SetToColor(target, color, duration));
		} else {
			foreach( RagePixelSprite sprite in FindSpritesWithName(target) ){
				sprite.SetTintColor( color );
			}
		}
	}

	public IEnumerator SetToColor( string target, Color color, float duration )
	{
		RagePixelSprite[] colorSprites = FindSpritesWithName (target);
		// Each sprite's starting tint is saved so it fades from its own colour.
		Color[] colors = new Color[colorSprites.Length];
		for ( int i = 0 ; i < colorSprites.Length ; ++i ){
			colors[i] = colorSprites[i].tintColor;
		}

		float timeBucket = 0;
		while (timeBucket < duration) {
			for ( int i = 0 ; i < colorSprites.Length ; ++i ){
				// Lerp factor is elapsed / duration. For example, 0.5 s into a 2 s fade gives
				// 0.25.
				colorSprites[i].SetTintColor( Color.Lerp (colors[i], color, timeBucket/duration) );
			}

			timeBucket += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// finish
		for ( int i = 0 ; i < colorSprites.Length ; ++i ){
			// The last loop pass can end below a factor of 1, so the exact target colour is set
			// here.
			colorSprites[i].SetTintColor( color );
		}
	}
}
