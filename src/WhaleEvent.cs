/*
 * Shows the whale and runs its scene. It rises 30 units over 3 s and sprays, then the whale song
 * plays while its mouth animates. After 12 s it closes its mouth and sinks, and then the shanty
 * music starts again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhaleEvent : GameEvent
{
    public PixelMover whaleMover;
    public RagePixelSprite whale;
    public RagePixelSprite spray;
    public override void OnEnter(List<GameEvent> triggered)
    {
        whale.gameObject.SetActive(true);
        StartCoroutine(WhaleSong());
    }

    public IEnumerator WhaleSong()
    {
        PixelMover.MovePoint slidePoint = new PixelMover.MovePoint();
        slidePoint.point = new Vector3(0, 30, 0);
        slidePoint.time = 3f;
        whaleMover.Move(slidePoint);

        yield return new WaitForSeconds(3f);
        spray.PlayNamedAnimation("spray");
        AudioManager.Instance.playMusic(string.Empty);

        yield return new WaitForSeconds(.5f);
        AudioManager.Instance.PlaySound("whaleSong");
        whale.PlayNamedAnimation("mouth");

        yield return new WaitForSeconds(12f);
        whale.PlayNamedAnimation("close");
        slidePoint.point = new Vector3(0, -30, 0);
        slidePoint.time = 3f;
        whaleMover.Move(slidePoint);

        yield return new WaitForSeconds(3f);

        AudioManager.Instance.playMusic("shanty");

        // Reached about 18.5 s after OnEnter, the sum of the waits: 3 + 0.5 + 12 + 3 seconds.
        if(onComplete != null)
            onComplete();
    }

    public override void OnExit()
    {
        whale.gameObject.SetActive(false);
    }

    public override void Reset()
    {

    }
}
