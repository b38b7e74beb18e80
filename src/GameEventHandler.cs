/*
 * Base of every object that receives game events. Receivers are kept per event type in the
 * order they registered; NJUtil.SendGameEvent delivers to them.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GameEventHandler : MonoBehaviour
{
    /// <summary>
    /// One static table is shared by every handler in every scene. A type's list is created on its
    /// first registration and is never removed, even when it empties.
    /// </summary>
    private static Dictionary<GameEventType, List<GameEventHandler>> receivers = new Dictionary<GameEventType, List<GameEventHandler>>();

    /// <summary>
    /// A type that nobody ever registered gives null, not an empty list, so callers must check for
    /// it, as Deliver does.
    /// </summary>
    public static List<GameEventHandler> GetReceivers(GameEventType type)
    {
        List<GameEventHandler> list;
        if (receivers.TryGetValue(type, out list))
        {
            return list;
        }
        return null;
    }

    public void RegisterGameEvent(GameEventType type, GameEventHandler handler = null)
    {
        GameEventHandler target = handler ?? this;
        if (!receivers.ContainsKey(type))
        {
            receivers.Add(type, new List<GameEventHandler>());
        }
        // Registering the same handler twice for a type is ignored, so it receives each event of
        // that type once.
        if (!receivers[type].Contains(target))
        {
            receivers[type].Add(target);
        }
    }

    /// <summary>
    /// The handler is removed from every type's list, not just one.
    /// </summary>
    public void UnregisterGameEvent(GameEventHandler handler = null)
    {
        GameEventHandler target = handler ?? this;
        foreach (List<GameEventHandler> list in receivers.Values)
        {
            list.Remove(target);
        }
    }

    /// <summary>
    /// Overrides must call base.OnDestroy(). Otherwise the destroyed handler stays in the table and
    /// keeps being sent events.
    /// </summary>
    public virtual void OnDestroy()
    {
        UnregisterGameEvent();
    }

    public virtual void HandleGameEvent(GameEvent ge)
    {
    }
}
