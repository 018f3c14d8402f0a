/*
 * Base factory whose virtual Create ignores its arguments and returns null.
 */
using System;

public class ObjectFactory
{
    public virtual Object Create(params Object[] param)
    {
        return null;
    }
}
