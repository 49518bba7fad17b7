/*
 * Runs the loop of dealing, entering and resetting game events. Start gives each constellation the
 * ship, stores the ship's start point and builds the map: event frames are shuffled, the curtains
 * open and StartScene deals one eligible event to each constellation. When a constellation
 * triggers, LoadEvent closes the curtain, fades the constellations, waits, moves the ship and
 * moon, deals again, enters the event and records it in triggeredEvents. The event's onGameOver
 * runs GameOver, which resets all state and starts over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public Constellation[] constellations;
	public GameEvent[] gameEvents;
	

	public PixelMover leftCurtain;
	public PixelMover rightCurtain;

	public GameObject ship;
	public GameObject moon;
	public GameObject shark;

	public Vector3 shipStartPoint;

	private void Start () {
		triggeredEvents = new List<GameEvent>();
		foreach(Constellation c in constellations)
			c.ship = ship;

		shipStartPoint = ship.transform.position;
 		BuildConstellationMap();
	}

	public GameEvent currEvent;
	public List<GameEvent> triggeredEvents;
	private GameEvent lastEvent;

	private void BuildConstellationMap(){
		AudioManager.Instance.playMusic("shanty");
		triggeredEvents.Clear();
		List<int> freeFrames = new List<int>();
		for(int i = 0; i < gameEvents.Length; i++)
			freeFrames.Add(i);
		// Each event takes a random unused frame index, so the frames form a permutation of
		// 0..n-1. For example, with 3 free frames and Random.value 0.4567, the index is 456 % 3 =
		// 0.
		for(int i = 0; i < gameEvents.Length; i++){
			int index = (int)(Random.value * 1000)%freeFrames.Count;
			gameEvents[i].frame = freeFrames[index];
			freeFrames.RemoveAt(index);
		}
		OpenCurtain();

		moon.transform.localPosition = new Vector3(232,235,4);
		StartScene();
	}

	private void OpenCurtain(){
		PixelMover.MovePoint pmr = new PixelMover.MovePoint();
		pmr.point = new Vector2(150,0);
		pmr.time = 4;
		PixelMover.MovePoint pml = new PixelMover.MovePoint();
		pml.point = new Vector2(-150,0);
		pml.time = 4;
		rightCurtain.Move(pmr);
		leftCurtain.Move(pml);
	}
	private void CloseCurtain(){
		PixelMover.MovePoint pmr = new PixelMover.MovePoint();
		pmr.point = new Vector2(-150,0);
		pmr.time = 4;
		PixelMover.MovePoint pml = new PixelMover.MovePoint();
		pml.point = new Vector2(150,0);
		pml.time = 4;
		rightCurtain.Move(pmr);
		leftCurtain.Move(pml);
	}

	private void StartScene(){
		List<GameEvent> ResultEvents = new List<GameEvent>();

		foreach(GameEvent ge in gameEvents){
			if(ge == currEvent)
				continue;
			// An event is eligible when the visit count lies in [minimumVisited, maximumVisited),
			// none of its blockers has been triggered and all of its requires have been; the
			// current event is skipped.
			if(triggeredEvents.Count >= ge.minimumVisited && triggeredEvents.Count < ge.maximumVisited){
				bool cont = false;
				foreach(GameEvent blocker in ge.blockers){
					if(triggeredEvents.Contains(blocker)){
						cont = true;
						break;
					}
				}
				if(cont)
					continue;
				foreach(GameEvent required in ge.requires){
					if(!triggeredEvents.Contains(required)){
						cont = true;
						break;
					}
				}
				if(cont)
					continue;

				ResultEvents.Add(ge);
			}
		}

		// Each constellation takes a distinct eligible event, so there must be at least as many
		// eligible events as constellations.
		foreach(Constellation c in constellations){
			int index = (int)(Random.value * 1000)%ResultEvents.Count;
			GameEvent g = ResultEvents[index];
			ResultEvents.RemoveAt(index);
			c.SetConstellation(g);
			c.onTrigger = delegate(GameEvent triggeredEvent) {
				StartCoroutine(LoadEvent(triggeredEvent));
				ship.GetComponent<PixelMover>().useInput = false;
			};
		}
	}

	private void MoveShip(){
		// Puts the ship at x = 80 before it sails 50 units on; the shark is shifted with it.
		float shift = ship.transform.position.x - 80;
		ship.transform.position -= Vector3.right * shift;
		PixelMover pm = ship.GetComponent<PixelMover>();
		PixelMover.MovePoint p = new PixelMover.MovePoint();
		p.point = new Vector2(50,0);
		p.time = 5;
		pm.ClearMoveList();
		pm.Move(p);

		if(shark.active)
			shark.transform.position -= Vector3.right*shift;
	}
	private void MoveMoon(){
		moon.transform.position = new Vector3(Random.value*150+130,Random.value*50+230,20);
	}

	private IEnumerator LoadEvent(GameEvent triggeredEvent){
		CloseCurtain();
		// Constellations from index 1 on fade in parallel, and the coroutine waits only for the
		// first one's fade.
		for(int i = 1; i < constellations.Length;i++){
			constellations[i].StartCoroutine("FadeOut");
		}
		currEvent = triggeredEvent;
		yield return constellations[0].StartCoroutine("FadeOut");

		triggeredEvent.onComplete = delegate(){
			ship.GetComponent<PixelMover>().useInput = true;
		};
		triggeredEvent.onGameOver = delegate(){
			StartCoroutine(GameOver());
		};
		yield return new WaitForSeconds(3);

		MoveShip();
		MoveMoon();
		StartScene();
		OpenCurtain();
		// OnEnter sees the list before this event is added to it.
		triggeredEvent.OnEnter(triggeredEvents);
		triggeredEvents.Add(triggeredEvent);
	}

	private IEnumerator GameOver(){
		CloseCurtain();

		yield return new WaitForSeconds(3);
		AudioManager.Instance.playMusic(string.Empty);
		yield return new WaitForSeconds(2);
		AudioManager.Instance.playMusic("shanty");

		Reset();
		OpenCurtain();
		ship.GetComponent<PixelMover>().useInput = true;
		StartScene();
	}

	/// <summary>
	/// Restores the events, the ship position and the visit history so that StartScene deals from
	/// the beginning again.
	/// </summary>
	private void Reset(){
		foreach(GameEvent ge in gameEvents)
			ge.Reset();
		ship.GetComponent<PixelMover>().ClearMoveList();
		ship.transform.position = shipStartPoint;
		triggeredEvents.Clear();
		currEvent = null;
	}
}
