/*
 * A component that registers itself with InputManager on Awake and receives each event that
 * matches its flags. GetInputFlags returns 0 while disabled, so the manager skips it.
 * OnApplicationQuit clears registered so that OnDestroy won't call the manager during quit.
 */
using UnityEngine;

public abstract class InputHandler : MonoBehaviour
{
    public bool registered;

    public virtual bool Enabled { get; set; }

    public virtual void Awake()
    {
        Enabled = true;
        InputManager.RegisterHandler(this);
    }

    void OnApplicationQuit()
    {
        registered = false;
    }

    protected virtual void OnDestroy()
    {
        if (registered)
            InputManager.UnregisterHandler(this);
    }

    public virtual int GetInputFlags()
    {
        if (!Enabled)
            return 0;
        return InputFlags();
    }

    protected abstract int InputFlags();

    public abstract void HandleInput(InputEvent inputEvent);
}
