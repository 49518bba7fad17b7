/*
 * Carries a bit set of InputFlag values and the cursor's world position. HasFlag is true only when
 * every bit of the given flag is set.
 */
using UnityEngine;

public class InputEvent
{
    protected internal int flags;
    public Vector2 mousePosition;

    public InputEvent(int flags)
    {
        SetFlags(flags);
    }

    public bool HasFlag(InputFlag flagType)
    {
        return ((flags & (int)flagType) == (int)flagType);
    }

    protected internal virtual void SetFlags(int newFlags)
    {
        flags = newFlags;
    }
}
