/*
 * Checks event delivery through NJUtil.SendGameEvent to Probe receivers registered with
 * RegisterGameEvent. Each receiver reads the payload from its first value, whatever the others
 * read. A receiver added while an event is being delivered first hears the next event. One removed
 * during delivery hears nothing more, even later in the same send. A class payload is copied when
 * it is sent, so changing the object afterwards does not reach receivers of that send. Every test
 * starts from a reset engine.
 */
using System.Collections.Generic;
using Xunit;

public class EventTests
{
    public EventTests()
    {
        // xUnit builds a new instance for each test, so this runs before every test. It destroys
        // the previous test's probes, which unregisters them; otherwise they would keep receiving
        // Touched and add to these lists.
        GameFixture.ResetEngine();
    }

    [Fact]
    public void EachReceiverReadsThePayloadFromTheFirstValue()
    {
        List<object> first = new List<object>();
        List<object> second = new List<object>();
        Probe.Listen(GameEventType.Touched, ge =>
        {
            // The sender passed the int 7, and it comes back as 7f here, so ReadFloat turns the
            // int value into a float.
            first.Add(ge.ReadFloat());
            first.Add(ge.ReadString());
            first.Add(ge.ReadEnum<GameState>());
            first.Add(ge.ReadBool());
        });
        // This receiver is called after the first one has read four values, yet it gets 7 and
        // "left". Each receiver's reads therefore start at the first value, not where the previous
        // receiver stopped. It also leaves two values unread without harm.
        Probe.Listen(GameEventType.Touched, ge =>
        {
            second.Add(ge.ReadInt());
            second.Add(ge.ReadString());
        });

        NJUtil.SendGameEvent(GameEventType.Touched, 7, "left", GameState.Ready, true);

        Assert.Equal(new object[] { 7f, "left", GameState.Ready, true }, first);
        Assert.Equal(new object[] { 7, "left" }, second);
    }

    [Fact]
    public void ReceiverRegisteredDuringDeliveryWaitsForTheNextEvent()
    {
        List<string> got = new List<string>();
        Probe late = null;
        Probe.Listen(GameEventType.Touched, ge =>
        {
            got.Add("first");
            // The guard keeps this to one late probe; without it, every delivery would register
            // another one and the second assertion would see several "late" entries.
            if (late == null)
            {
                late = Probe.Listen(GameEventType.Touched, ge2 => got.Add("late"));
            }
        });

        NJUtil.SendGameEvent(GameEventType.Touched);
        // The probe registered inside the handler is not called during the send that created it.
        Assert.Equal(new[] { "first" }, got);

        NJUtil.SendGameEvent(GameEventType.Touched);
        // On the second send the new receiver is called after the original one, in the order they
        // were registered.
        Assert.Equal(new[] { "first", "first", "late" }, got);
    }

    [Fact]
    public void ReceiverUnregisteredDuringDeliveryGetsNothingMore()
    {
        List<string> got = new List<string>();
        Probe other = null;
        Probe self = null;
        self = Probe.Listen(GameEventType.Touched, ge =>
        {
            got.Add("self");
            self.UnregisterGameEvent();
            // This removes a different receiver, one that comes later in the same delivery, not
            // just the running one.
            self.UnregisterGameEvent(other);
        });
        other = Probe.Listen(GameEventType.Touched, ge => got.Add("other"));
        Probe.Listen(GameEventType.Touched, ge => got.Add("last"));

        NJUtil.SendGameEvent(GameEventType.Touched);
        NJUtil.SendGameEvent(GameEventType.Touched);

        // Trace: first send calls self, skips other (already removed), then calls last; the second
        // send reaches only last, since self and other are both gone.
        Assert.Equal(new[] { "self", "last", "last" }, got);
    }

    [Fact]
    public void ClassPayloadIsCopiedAtTheSend()
    {
        GameStateInfo info = new GameStateInfo { beforeState = GameState.Init, currentState = GameState.Ready };
        List<GameState> read = new List<GameState>();
        object received = null;
        Probe.Listen(GameEventType.ChangeState, ge =>
        {
            received = ge.ReadClass();
            // Only the first call changes the state and sends again. The nested send sees
            // GameOver, fails the check, and so does not recurse.
            if (info.currentState == GameState.Ready)
            {
                info.currentState = GameState.GameOver;
                NJUtil.SendGameEvent_Class(GameEventType.ChangeState, info);
            }
        });
        // This receiver runs in the nested send first (reading GameOver) and only then in the
        // outer one. There it reads Ready, the value at the outer send, although info was changed
        // before that read.
        Probe.Listen(GameEventType.ChangeState, ge => read.Add(((GameStateInfo)ge.ReadClass()).currentState));

        NJUtil.SendGameEvent_Class(GameEventType.ChangeState, info);

        // received holds the last payload read by the first receiver, from the nested send. It is
        // a different object from info.
        Assert.NotSame(info, received);
        Assert.Equal(new[] { GameState.GameOver, GameState.Ready }, read);
    }
}
