/*
 * Shows the siren and picks an outcome based on whether the rain event was triggered. After rain,
 * she turns, waits 3 s, slides away, and the event completes. Otherwise her music plays, she
 * waves, and the ship is drawn toward her and sunk before onGameOver fires. OnExit and Reset hide
 * her, and Reset also restores the sprite's start position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SirenEvent : GameEvent
{
    public GameObject siren;
    public RagePixelSprite sirenSprite;
    public GameEvent rain;
    public PixelMover ship;

    public override void OnEnter(List<GameEvent> triggered)
    {
        siren.SetActive(true);
        if (triggered.Contains(rain))
        {
            StartCoroutine(Slide());
        }
        else
        {
            StartCoroutine(DeadOnTheRocks());
        }
    }

    public IEnumerator Slide()
    {
        sirenSprite.PlayNamedAnimation("turn");
        
        yield return new WaitForSeconds(3.0f);

        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        //the units are 'pixels'
        slidePoint.point = new Vector3(10, -40, 0);
        //the time spent sliding
        slidePoint.time = 4.0f;
        sirenSprite.GetComponent<PixelMover>().Move(slidePoint);

        if (onComplete != null)
            onComplete();
    }

    public IEnumerator DeadOnTheRocks()
    {
        AudioManager.Instance.playMusic("siren");
        sirenSprite.PlayNamedAnimation("wave");

        ship.ClearMoveList();
        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        //the units are 'pixels'
        slidePoint.point = new Vector3(siren.transform.position.x - 15f, ship.transform.position.y, 0);
        slidePoint.time = 20f;
        slidePoint.relative = false;
        ship.Move(slidePoint);

        yield return new WaitForSeconds(10);

        ship.ClearMoveList();
        // A relative drop of 30 units; onGameOver comes after the same 5 s that the sinking takes.
        slidePoint.point = Vector3.up * -30;
        slidePoint.time = 5f;
        slidePoint.relative = true;
        ship.Move(slidePoint);

        yield return new WaitForSeconds(5);
        if (onGameOver != null)
            onGameOver();
    }

    public override void OnExit()
    {
        siren.SetActive(false);
    }

    public override void Reset()
    {
        sirenSprite.transform.localPosition = new Vector3(9, 15, 0);
        siren.SetActive(false);
    }
}
