/*
 * Title-screen panel with no UI logic of its own. It relies on UIMaster's Awake and unregisters
 * its game events when disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Title : UIMaster
{
    public override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {     
    }

    private void OnDisable()
    {
        UnregisterGameEvent(null);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge)
    {

    }
}
