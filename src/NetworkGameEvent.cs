/*
 * Gives networking code its own GameEvent subtype and passes the event type and memory-stream flag
 * straight to the base constructor.
 */
using UnityEngine;

public class NetworkGameEvent : GameEvent
{
    public NetworkGameEvent(GameEventType in_eventType, bool in_use_memory_stream = false) : base(in_eventType, in_use_memory_stream)
    {

    }
}
