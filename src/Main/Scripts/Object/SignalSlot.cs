/*
 * A publish/subscribe hub keyed by E_SignalType. Callers Register an Action<object> for a signal.
 * Fire passes one object to each handler registered for that signal. One-shot handlers are removed
 * after their first call.
 */
using System.Collections.Generic;

public class SignalSlot : Singleton<SignalSlot>
{
    private class ObjEvtHandler
    {
        public System.Action<object> m_objectHandler;
        public bool m_isOneShot;
    }

    private class Slot
    {
        public List<ObjEvtHandler> m_objectHandlerList = new List<ObjEvtHandler>();

        public void Fire(object obj)
        {
            // Iterates over a snapshot so handlers can register or unregister during Fire. The
            // Contains check skips a handler that an earlier handler unregistered during the same
            // Fire. Handlers added during Fire run from the next Fire onward.
            var handlers = m_objectHandlerList.ToArray();
            for (int i = 0; i < handlers.Length; ++i)
            {
                var handler = handlers[i];
                if (handler != null && handler.m_objectHandler != null)
                {
                    if (!m_objectHandlerList.Contains(handler))
                        continue;
                    handler.m_objectHandler.Invoke(obj);
                    // The one-shot removal happens only after Invoke returns, so a handler that
                    // throws stays registered.
                    if (handler.m_isOneShot)
                    {
                        m_objectHandlerList.Remove(handler);
                    }
                }
                else
                {
                    // Entries whose wrapper or delegate is null are purged instead of being
                    // invoked.
                    m_objectHandlerList.Remove(handler);
                }
            }
        }
    }

    Dictionary<E_SignalType, Slot> m_handlerDict = new Dictionary<E_SignalType, Slot>();

    public SignalSlot()
    {
        // One slot is created per value from OnDisconnect to SIZE - 1. Register, Unregister and
        // Fire with NULL or SIZE find no slot and do nothing.
        for (int e = (int)E_SignalType.OnDisconnect, eEnd = (int)E_SignalType.SIZE; e < eEnd; ++e)
        {
            m_handlerDict.Add((E_SignalType)e, new Slot());
        }
    }

    public void Register(E_SignalType type, System.Action<object> objectHandler, bool isOneShot)
    {
        Slot slot;
        if (!m_handlerDict.TryGetValue(type, out slot))
            return;

        // A delegate equal to one already registered is not added again; only its one-shot flag is
        // overwritten. It therefore still runs once per Fire.
        var handler = slot.m_objectHandlerList.Find(x => x.m_objectHandler == objectHandler);
        if (handler != null)        // found
        {
            handler.m_isOneShot = isOneShot;
        }
        else
        {
            slot.m_objectHandlerList.Add(new ObjEvtHandler()
            {
                m_objectHandler = objectHandler,
                m_isOneShot = isOneShot,
            });
        }
    }

    public void Unregister(E_SignalType type, System.Action<object> objectHandler)
    {
        Slot slot;
        if (!m_handlerDict.TryGetValue(type, out slot))
            return;

        var handler = slot.m_objectHandlerList.Find(x => x.m_objectHandler == objectHandler);
        if (handler != null)        // found
            slot.m_objectHandlerList.Remove(handler);
    }

    public void Fire(E_SignalType type, object obj)
    {
        Slot slot;
        if (!m_handlerDict.TryGetValue(type, out slot))
            return;

        slot.Fire(obj);
    }

    /// <summary>
    /// Dumps each signal with its handlers' method names and one-shot flags, for debugging.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;
        foreach (var e in m_handlerDict)
        {
            s += "\n" + e.Key.ToString() + ":";
            foreach (var elem in e.Value.m_objectHandlerList)
            {
                if (elem == null)
                {
                    s += "(null)";
                }
                else
                {
                    if (elem.m_objectHandler == null)
                    {
                        s += "(null," + elem.m_isOneShot + ")";
                    }
                    else
                    {
                        s += "(" + elem.m_objectHandler.Method.Name + "," + elem.m_isOneShot + ")";
                    }
                }
            }
        }
        return s;
    }
}
