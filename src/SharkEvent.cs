/*
 * Turns the shark on unless this event has already been triggered, then completes at once. Reset
 * moves the shark back and hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharkEvent : GameEvent 
{
    public GameObject shark;

    public override void OnEnter(List<GameEvent> triggered)
    {
        if (!triggered.Contains(this))
            shark.SetActive(true);

        if (onComplete != null)
            onComplete();
    }

    public override void OnExit()
    {
    }

    public override void Reset()
    {
        // Changes only x, to 250, and keeps y and z: from x 100 it adds 150.
        shark.transform.position += Vector3.right * (250.0f - shark.transform.position.x);
        shark.SetActive(false);
    }
}
