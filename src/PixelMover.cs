/*
 * Moves a transform in whole-unit steps along a queue of MovePoints. Move copies a point and
 * stores its absolute target, chaining each relative point off the previous queued target. Update
 * pops the next point and turns it into a velocity over its time, and BuildSpeed converts each
 * velocity component into seconds per unit, which Update then spends from time buckets. A point
 * ends when both axes are idle, whether from a lock, zero velocity or passing the target. With
 * useInput set, a mouse press replaces the queue with a horizontal move to the clicked x at 10
 * units per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class PixelMover : InputHandler {

	[System.Serializable]
	public class MovePoint{
		public Vector2 point;
		public Vector2 target;
		public string animationToPlay;
		public float zDepth = 0;
		public float time = 1;
		public bool relative = true;
	}

	public Vector2 velocity;
	public RagePixelSprite sprite;
	public bool useInput = false;
	/// <summary>
	/// Seconds gathered since the last step on each axis.
	/// </summary>
	private float timeBucketX;
	private float timeBucketY;

	public MovePoint[] defaultPath;
	public bool loopDefault;

	public bool linkAnimationToSpeed;
	public float animSpeedMod;

	public float y;

	public bool flipOnBackwards;
	public bool lockX;
	public bool lockY;

	public List<MovePoint> moveList;
	private MovePoint currentMovePoint;

	public override void Awake()
	{
		if(sprite == null)
			sprite = gameObject.GetComponent<RagePixelSprite>();
		moveList = new List<MovePoint>();
		y = transform.position.y;
		MoveOnDefaultPath();
		base.Awake ();
	}

	private void MoveOnDefaultPath(){
		foreach(MovePoint pm in defaultPath)
			Move(pm);
	}

	protected override int InputFlags()
	{
		return (int)InputFlag.MOUSE_DOWN;
	}

	public override void HandleInput(InputEvent inputEvent){
		if(inputEvent.HasFlag(InputFlag.MOUSE_DOWN) && useInput){
			Debug.Log("Should move!");
			currentMovePoint = null;
			moveList.Clear();
			transform.position = new Vector3(transform.position.x,y,transform.position.z);
			MovePoint mp = new MovePoint();
			Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mp.point = new Vector2(wp.x - transform.position.x,0);
			mp.time = Mathf.Abs(mp.point.x)/10;
			mp.relative = true;
			Move(mp);
		}
	}

	public void ClearMoveList(){
		moveList.Clear();
		velX = velY = 0;
	}

	private void Update () {
		// Refills the queue from defaultPath whenever fewer points remain than the path has, which
		// keeps a looping path queued.
		if(loopDefault && moveList.Count < defaultPath.Length)
			MoveOnDefaultPath ();

		if(moveList.Count > 0 && currentMovePoint == null){
			currentMovePoint = moveList[0];
			moveList.RemoveAt(0);
			// A positive time animates the move, zero time jumps at once, and a negative time is
			// logged and dropped.
			if(currentMovePoint.time > 0){
				if(currentMovePoint.relative){
					currentMovePoint.point += new Vector2(transform.localPosition.x,transform.localPosition.y);
					transform.localPosition += currentMovePoint.zDepth * Vector3.forward;
				}else{
					Vector2 offset = Vector2.zero;
					if(sprite != null && sprite.gameObject != this.gameObject)
						offset = sprite.transform.localPosition - gameObject.transform.localPosition;
					currentMovePoint.point += new Vector2(offset.x,offset.y);
					transform.localPosition += (currentMovePoint.zDepth - transform.localPosition.z) * Vector3.forward;
				}
				if(currentMovePoint.animationToPlay != string.Empty && currentMovePoint.animationToPlay != null && sprite != null)
					sprite.PlayNamedAnimation(currentMovePoint.animationToPlay);
				// Velocity is distance over time; for example, 50 units right over 5 s gives 10
				// units per second.
				velocity = new Vector2(currentMovePoint.point.x - transform.localPosition.x, currentMovePoint.point.y - transform.localPosition.y) * (1/currentMovePoint.time);
				BuildSpeed();
			}else if(currentMovePoint.time == 0){
				if(currentMovePoint.relative){
					transform.localPosition += new Vector3(currentMovePoint.point.x,currentMovePoint.point.y,currentMovePoint.zDepth);
				}else{
					transform.localPosition = currentMovePoint.point;
				}
			}else{
				Debug.LogWarning(gameObject.name + ": Cannot have a negative movement time!");
			}
		}
		if(velX != 0){
			timeBucketX += Time.deltaTime;
			if(timeBucketX > velX){
				// Movement is whole pixel steps: with velX = 0.1 s per pixel and 0.25 s gathered,
				// it moves 2 pixels and keeps 0.05 s.
				int units = (int)(timeBucketX/velX);
				transform.localPosition += dirX * units;
				timeBucketX -= units * velX;

				if(currentMovePoint != null){
					// Once the target lies behind the direction of travel, the axis stops and
					// snaps to the target x.
					if(Mathf.Sign(currentMovePoint.target.x - transform.position.x) != Mathf.Sign(dirX.x)){
						velX = 0;
						transform.localPosition += new Vector3(currentMovePoint.target.x - transform.position.x,0,0);
					}
				}
			}
		}
		if(velY != 0){
			timeBucketY += Time.deltaTime;
			// The y axis moves at most one unit per frame.
			if(timeBucketY > velY){
				transform.localPosition += dirY;
				timeBucketY -= velY;
			}
			if(currentMovePoint != null){
				if(Mathf.Sign(currentMovePoint.target.y - transform.position.y) != Mathf.Sign(dirY.y)){
					velY = 0;
					transform.localPosition += new Vector3(0,currentMovePoint.target.y - transform.position.y,0);
				}
			}
		}
		if(currentMovePoint != null){
			Debug.DrawLine(new Vector3(currentMovePoint.target.x,currentMovePoint.target.y,0),transform.position);
		}
		// With both axes idle the point is done, so the next frame can pop the next one.
		if(currentMovePoint != null && velX == 0 && velY == 0){
			currentMovePoint = null;
			velocity = Vector2.zero;
		}
	}

	public void BuildSpeed(){
		// Stores seconds per unit, so velocity.x 10 gives velX 0.1; zero velocity leaves the axis
		// idle.
		velX = velocity.x != 0 ? 1/Mathf.Abs(velocity.x) : 0;
		velY = velocity.y != 0 ? 1/Mathf.Abs(velocity.y) : 0;
		dirX = Mathf.Sign(velocity.x) * Vector3.right;
		dirY = Mathf.Sign(velocity.y) * Vector3.up;

		if(lockX){
			velX = 0;
			dirX = Vector3.zero;
		}
		if(lockY){
			velY = 0;
			dirY = Vector3.zero;
		}

		if(linkAnimationToSpeed && sprite != null){
			sprite.animationSpeed = (int)(velocity.x * animSpeedMod);
		}
		// The object turns 180 degrees about y while it moves left.
		if(flipOnBackwards)
			if(velX != 0)
				transform.rotation = Quaternion.Euler(0,dirX.x > 0 ? 0 : 180,0);
	}
	private float velX;
	private Vector3 dirX;
	private float velY;
	private Vector3 dirY;

	public void Move(MovePoint sourcePoint){
		MovePoint p = new MovePoint();
		p.point = sourcePoint.point;
		p.time = sourcePoint.time;
		p.animationToPlay = sourcePoint.animationToPlay;
		p.zDepth = sourcePoint.zDepth;
		p.relative = sourcePoint.relative;

		// A relative point builds on the last queued target, or on the current world position when
		// the queue is empty. For example, a last target of (100,0) plus a point of (50,0) gives
		// (150,0).
		p.target = p.relative ? (moveList.Count > 0 ? moveList[moveList.Count-1].target : new Vector2(transform.position.x,transform.position.y)) + p.point : p.point;

		moveList.Add(p);
	}
}
