/*
 * Turns mouse button 0 and cursor movement into at most one input event per frame and sends it to
 * the registered handlers. GetCursorInput keeps one CursorEvent alive for the frames of a press,
 * updating it each frame and ending it on release. GetInput falls back to a bare event when there
 * is only movement, and stamps the cursor's world position on whatever it returns. LateUpdate then
 * passes the event to every handler whose flag mask shares a bit with the event's flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : Manager
{
    private static InputManager instance;
    public static InputManager Instance
    {
        get { return Manager.GetInstance(ref instance); }
        private set { }
    }

    List<InputHandler> Handlers;
    Vector3 lastMousePosition;
    Vector3 lastScreenPosition;
    CursorEvent cursorEvent;

    public static void RegisterHandler(InputHandler handler)
    {
        if (shuttingDown)
            return;

        Instance.Handlers.Add(handler);
        handler.registered = true;
    }

    public static void UnregisterHandler(InputHandler handler)
    {
        if (shuttingDown)
            return;

        if (Instance.Handlers.Contains(handler))
        {
            Instance.Handlers.Remove(handler);
            handler.registered = false;
        }
    }

	public void LateUpdate()
    {
        InputEvent inputEvent = GetInput();

        if (inputEvent != null)
        {
            for (int i = 0; i < Handlers.Count; i++)
            {
                // A handler gets the event when any one of its wanted bits is present, not only
                // when all of them are. A disabled handler returns 0 and never matches.
                if ((Handlers[i].GetInputFlags() & inputEvent.flags) != 0)
                    Handlers[i].HandleInput(inputEvent);
            }
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Marks every handler as unregistered so that their own OnDestroy won't call
        // UnregisterHandler on this destroyed manager.
        foreach (InputHandler handler in Handlers)
            handler.registered = false;
    }

    protected override void Init()
    {
        Handlers = new List<InputHandler>();
    }

    private InputEvent GetInput()
    {
        int flag = 0;
        InputEvent inputEvent = GetCursorInput(ref flag);

        // Movement without a press still produces a plain event carrying just MOVE.
        if (inputEvent == null && flag != 0)
            inputEvent = new InputEvent(flag);

        if (inputEvent != null)
            inputEvent.mousePosition = new Vector2(lastMousePosition.x, lastMousePosition.y);

        return inputEvent;
    }

    private InputEvent GetCursorInput(ref int flag)
    {
        InputEvent inputEvent = null;

        // While the button is held, the same CursorEvent is reused, so its duration and drag state
        // build up over frames. MOUSE_DOWN appears only in the first frame's flags.
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
                flag |= (int)InputFlag.MOUSE_DOWN;

            if (cursorEvent == null)
            {
                cursorEvent = new CursorEvent(flag);
            }
            else
            {
                cursorEvent.Update(flag);
            }

            inputEvent = cursorEvent;
        }
        else if (cursorEvent != null)
        {
            CursorEvent lastEvent = cursorEvent;
            // Cleared before End so that the next press starts a new CursorEvent; the ended event
            // is still returned for this frame.
            cursorEvent = null;
            inputEvent = lastEvent.End(flag);
        }

        // The screen position is compared with the last screen position; lastMousePosition keeps
        // the world point that events carry.
        if (Input.mousePosition != lastScreenPosition)
        {
            lastScreenPosition = Input.mousePosition;
            lastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            // MOVE is added after the cursor event is built, so it reaches handlers only through
            // the bare event GetInput makes in frames with no press or release.
            flag |= (int)InputFlag.MOVE;
        }

        return inputEvent;
    }
    
}
