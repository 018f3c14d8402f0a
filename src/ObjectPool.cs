/*
 * Recycles instances of a reference type through a stack. New pops the most recently stored object
 * and runs the reset action on it, or constructs a fresh object and runs the one-time init action
 * when the stack is empty. Store pushes an object back so a later New can return it.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : class, new()
{
    private Stack<T> m_objectStack;
    private Action<T> m_resetAction;
    private Action<T> m_onetimeInitAction;

    /// <summary>
    /// initialBufferSize only sets the stack's starting capacity; no objects are created in
    /// advance.
    /// </summary>
    public ObjectPool (int initialBufferSize, Action<T> ResetAction = null, Action<T> OnetimeInitAction = null)
    {
        m_objectStack = new Stack<T>(initialBufferSize);
        m_resetAction = ResetAction;
        m_onetimeInitAction = OnetimeInitAction;
    }

    public T New()
    {
        // Reset runs only on recycled objects and the one-time init only on newly constructed
        // ones, so init never repeats for the same object.
        if (m_objectStack.Count > 0)
        {
            var obj = m_objectStack.Pop();
            if (m_resetAction != null)
                m_resetAction(obj);
            return obj;
        }

        {
            var obj = new T();
            if (m_onetimeInitAction != null)
                m_onetimeInitAction(obj);
            return obj;
        }
    }

    /// <summary>
    /// Store does not inspect the object, so the caller must stop using it after storing it.
    /// </summary>
    public void Store(T obj)
    {
        m_objectStack.Push(obj);
    }
}
