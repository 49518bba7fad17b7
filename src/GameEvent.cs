/*
 * Base class for scripted story events. Each subclass starts its scene in OnEnter, which receives
 * the events triggered so far, reports the outcome through onComplete or onGameOver, and restores
 * its objects in Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public abstract class GameEvent : MonoBehaviour
{
    public int frame = 0;
    public int minimumVisited = 0;
    public int maximumVisited = int.MaxValue;
    public GameEvent[] blockers;
    public GameEvent[] requires;

    public Action onComplete;
    public Action onGameOver;
    public Action openCurtain;

    public abstract void OnEnter(List<GameEvent> triggered);
    public abstract void OnExit();
    public abstract void Reset();
}
