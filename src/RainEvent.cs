/*
 * Turns the rain on unless this event is already in the triggered list, then completes at once.
 * Reset moves every child drop back to the parent's origin and hides the rain.
 */
using UnityEngine;
using System.Collections.Generic;

public class RainEvent : GameEvent
{
    public GameObject rain;

    public override void OnEnter(List<GameEvent> triggered)
    {
        if (!triggered.Contains(this))
            rain.SetActive(true);

        if (onComplete != null)
            onComplete();

        
    }

    public override void OnExit()
    {
    }

    public override void Reset()
    {
        foreach (Transform child in rain.transform)
        {
            child.localPosition = Vector3.zero;
        }

        rain.SetActive(false);
    }
}
