/*
 * Scripts the kraken's appearance: the kraken and its tentacle slide up, and the ending depends on
 * whether whaleEvent is in the triggered list. With the whale, the whale rises, shakes and sinks
 * along with the kraken, and onComplete fires. Without it, the ship is drawn to the kraken and
 * sinks, and onGameOver fires. Reset puts only the tentacle back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KrakenEvent : GameEvent {
    public PixelMover kraken;
    public PixelMover whale;
    public PixelMover krakenTentacle;
    public GameEvent whaleEvent;
    public PixelMover ship;

    public override void OnEnter(List<GameEvent> triggered)
    {
        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        slidePoint.point = new Vector3(0, 46, 0);
        slidePoint.time = 6f;
        kraken.Move(slidePoint);
        slidePoint.point = new Vector3(0, 25, 0);
        slidePoint.time = 3f;
        krakenTentacle.Move(slidePoint);

        if (triggered.Contains(whaleEvent))
        {
            StartCoroutine(WhaleAttack());
        }
        else
        {
            StartCoroutine(Eaten());
        }
    }

    public IEnumerator WhaleAttack()
    {
        // Waits out the kraken's 6 s rise before the whale appears.
        yield return new WaitForSeconds(6f);

        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        slidePoint.point = new Vector3(0, 30, 0);
        slidePoint.time = 3f;
        whale.Move(slidePoint);
        // The two 0.3 s sideways moves make the whale shake.
        slidePoint.point = new Vector3(-10, 0, 0);
        slidePoint.time = .3f;
        whale.Move(slidePoint);
        slidePoint.point = new Vector3(10, 0, 0);
        slidePoint.time = .3f;
        whale.Move(slidePoint);

        yield return new WaitForSeconds(.5f);

        slidePoint.point = new Vector3(0, -50, 0);
        slidePoint.time = 10f;
        // From here the moves are relative: the whale and kraken both drop 50 units over 10 s.
        // onComplete fires right away, without waiting for the drop.
        slidePoint.relative = true;
        whale.Move(slidePoint);
        kraken.Move(slidePoint);

        if(onComplete != null)
            onComplete();
    }

    public IEnumerator Eaten()
    {
        yield return new WaitForSeconds(6f);
        // Drops the ship's pending moves so that the approach below replaces them.
        ship.ClearMoveList();
        
        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        // An absolute target 15 units left of the kraken, at the ship's current height, so the
        // ship only moves sideways.
        slidePoint.point = new Vector3(kraken.transform.position.x - 15f, ship.transform.position.y, 0);
        slidePoint.time = 10f;
        slidePoint.relative = false;
        ship.Move(slidePoint);

        yield return new WaitForSeconds(10f);

        slidePoint.point = new Vector3(0, -50, 0);
        slidePoint.time = 10f;
        slidePoint.relative = true;
        ship.Move(slidePoint);
        kraken.Move(slidePoint);

        if(onGameOver != null)
            onGameOver();
    }

    public override void OnExit()
    {
    }

    public override void Reset()
    {
        krakenTentacle.transform.localPosition = new Vector3(-54, -60, -1f);
    }
}
