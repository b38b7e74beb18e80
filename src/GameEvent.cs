/*
 * One event as the receivers see it: its type and the values the sender passed, read back in
 * order. NJUtil rewinds it before each receiver, so each one reads from the first value.
 */
using System;
using UnityEngine;

public class GameEvent
{
    public GameEventType event_type;
    public bool use_memory_stream;

    private object[] values = new object[0];
    private int readIndex = 0;

    public GameEvent(GameEventType in_eventType, bool in_use_memory_stream = false)
    {
        event_type = in_eventType;
        use_memory_stream = in_use_memory_stream;
    }

    public void SetValues(object[] in_values)
    {
        values = in_values ?? new object[0];
        readIndex = 0;
    }

    public void Rewind()
    {
        readIndex = 0;
    }

    private object ReadNext()
    {
        if (readIndex >= values.Length)
        {
            return null;
        }
        return values[readIndex++];
    }

    public int ReadInt()
    {
        object value = ReadNext();
        return value == null ? 0 : Convert.ToInt32(value);
    }

    public float ReadFloat()
    {
        object value = ReadNext();
        return value == null ? 0f : Convert.ToSingle(value);
    }

    public bool ReadBool()
    {
        object value = ReadNext();
        return value == null ? false : Convert.ToBoolean(value);
    }

    public string ReadString()
    {
        object value = ReadNext();
        return value == null ? null : value.ToString();
    }

    public T ReadEnum<T>() where T : struct
    {
        object value = ReadNext();
        if (value == null)
        {
            return default(T);
        }
        return (T)Enum.ToObject(typeof(T), value);
    }

    public object ReadClass()
    {
        return ReadNext();
    }
}
