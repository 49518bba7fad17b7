/*
 * Keeps the shark patrolling between points 42 units either side of the ship and 8 units below it,
 * at depth -1. It reads the ship position again and re-adds both points whenever two or fewer
 * remain queued, so the patrol follows the ship.
 */
using UnityEngine;

public class Shark : MonoBehaviour {

	public PixelMover mover;

	public GameObject ship;

	private void Start () {
		AddPoints();
	}

	private void AddPoints(){
		PixelMover.MovePoint p1 = new PixelMover.MovePoint();
		p1.point = ship.transform.position + Vector3.right * 42 - Vector3.up * 8;
		p1.zDepth = -1;
		PixelMover.MovePoint p2 = new PixelMover.MovePoint();
		p2.point = ship.transform.position - Vector3.right * 42 - Vector3.up * 8;
		p2.relative = false;
		p1.relative = false;
		p1.time = 2;
		p2.time = 2;
		p2.zDepth = -1;
		mover.Move(p1);
		mover.Move(p2);
	}

	private void Update () {
		if(mover.moveList.Count <= 2)
			AddPoints();
	}

	private void Reset(){
		mover.moveList.Clear();
	}
}
