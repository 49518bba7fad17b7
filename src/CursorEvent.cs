using UnityEngine;

/// <summary>
/// One press from down to release, classed as tap, touch, flick or drag from held time and travel
/// in screen pixels.
/// </summary>
public class CursorEvent : InputEvent 
{
    public Vector3 Delta { get; private set; }

    private const float TAP_TIME = 0.3f;
    /// <summary>
    /// Squared distance, so about 0.45 pixels of travel already counts as movement.
    /// </summary>
    private const float TAP_SQDIST = 0.2f;

    private Vector3 initPosition;
    private Vector3 lastPosition;
    private float duration;
    private bool inDrag;

    public CursorEvent(int flags) : base(flags)
    {
        initPosition = Input.mousePosition;
        lastPosition = initPosition;
    }

    public CursorEvent Update(int newFlags)
    {
        flags = newFlags;
        duration += Time.deltaTime;

        if (inDrag)
            Delta = (Input.mousePosition - lastPosition);
        lastPosition = Input.mousePosition;
        Evaluate();
        return this;
    }

    public CursorEvent End(int newFlags)
    {
        flags = newFlags;
        if (inDrag)
        {
            flags |= (int)InputFlag.DRAG_END;
        }
        else
        {
            // Held longer than TAP_TIME without dragging ends as RELEASE.
            if (duration > TAP_TIME)
            { //too long for a tap, must be a touch
                flags |= (int)InputFlag.RELEASE;
            }
            else
            {
                if ((lastPosition - initPosition).sqrMagnitude > TAP_SQDIST)
                { //not in drag but has moved more than should of in a tap, it's a flick!
                    // The flick's delta runs from where the press began.
                    Delta = (Input.mousePosition - initPosition);
                    flags |= (int)InputFlag.SWIPE;
                }
                else
                {
                    flags |= (int)InputFlag.TAP;
                }
            }
        }

        return this;
    }

    public void Evaluate()
    {
        // Drag state is sticky: once entered, every later frame carries DRAG_UPDATE.
        if (inDrag)
        {
            flags |= (int)InputFlag.DRAG_UPDATE;
        }
        else if (duration > TAP_TIME)
        { //too long for a tap, must be a touch
            if ((lastPosition - initPosition).sqrMagnitude > TAP_SQDIST)
            { //ok, we're cleared for drag silly!
                flags |= (int)InputFlag.DRAG_BEGIN;
                inDrag = true;
            }
            else
            { //still too close
                flags |= (int)InputFlag.HOLD;
            }
        }
        //else still debouncing the tap, do nothing.

    }
}
