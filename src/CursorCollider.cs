/*
 * Tracks whether the pointer is inside any of a set of 2D box colliders and raises enter, exit and
 * click callbacks. Start copies the inspector array into Colliders. HandleInput, which registers
 * for MOVE and TAP through InputFlags, updates mouseIsOver on each move and fires enter or exit
 * only when that state changes. A tap fires OnMouseClick while the pointer is over a collider.
 * Refresh recomputes the flag from the current mouse position without firing callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CursorCollider : InputHandler
{
	public BoxCollider2D[] BoxColliders;
	public List<BoxCollider2D> Colliders = new List<BoxCollider2D>();
	private bool mouseIsOver;

	public System.Action<GameObject> OnMouseEnter;
	public System.Action<GameObject> OnMouseExit;
	public System.Action<GameObject> OnMouseClick;

	public bool HasMouseOver(){
		return mouseIsOver;
	}

	public void Refresh(){
		Rect pointRect;
		// With several colliders the first one that holds the point sets the flag.
		foreach(BoxCollider2D collider in Colliders){
			if(Camera.main == null)
				return;
			Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 point = new Vector2(wp.x,wp.y);
			pointRect = RectFromCollider(collider);
			if(pointRect.Contains(point)){
				if(!mouseIsOver)
					mouseIsOver = true;
				return;
			}else{
				if(mouseIsOver)
					mouseIsOver = false;
			}
		}
	}

	protected override int InputFlags()
	{
		return (int)InputFlag.MOVE | (int)InputFlag.TAP;
	}

	public override void HandleInput(InputEvent inputEvent)
	{
		if (inputEvent.HasFlag(InputFlag.MOVE))
		{
			// The pointer is over the handler when any of its colliders holds it.
			if(Colliders.Any(collider => RectFromCollider(collider).Contains(inputEvent.mousePosition))){
				if(!mouseIsOver){
					mouseIsOver = true;
					if(OnMouseEnter != null)
						OnMouseEnter.Invoke(this.gameObject);
				}
			}else{
				if(mouseIsOver){
					mouseIsOver = false;
					if(OnMouseExit != null)
						OnMouseExit.Invoke(this.gameObject);
				}
			}
		}
		if(inputEvent.HasFlag(InputFlag.TAP)){
			if(mouseIsOver && OnMouseClick != null)
				OnMouseClick.Invoke(this.gameObject);
		}
	}

	/// <summary>
	/// Builds an axis-aligned world rect centred on the collider offset plus the transform
	/// position, and ignores rotation and scale. For example, center (1,0) and size (4,2) at (10,5)
	/// give x from 9 to 13 and y from 4 to 6.
	/// </summary>
	private Rect RectFromCollider(BoxCollider2D collider){
		Vector2 point = collider.center + new Vector2(collider.transform.position.x,collider.transform.position.y);
		return new Rect(point.x - collider.size.x/2,point.y - collider.size.y/2,collider.size.x,collider.size.y);
	}

	private void Start(){
		if(BoxColliders != null){
			foreach(BoxCollider2D bc in BoxColliders)
				Colliders.Add(bc);
		}
	}
}
