/*
 * Builds a constructor delegate from reflection data. An expression tree reads each element of an
 * object array, converts it to the matching constructor parameter type and calls the constructor.
 * The tree is then compiled into an ObjectActivator<T>, so later calls skip reflection.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

public delegate T ObjectActivator<T>(params object[] args);

public class ActivatorFactory
{
    /// <summary>
    /// Compiling is the costly step, so callers should keep the returned delegate and reuse it
    /// rather than calling this once per object.
    /// </summary>
    public static ObjectActivator<T> GetActivator<T>(ConstructorInfo ctor)
    {
        ParameterInfo[] ctorParameters = ctor.GetParameters();
        ParameterExpression paramsArray = Expression.Parameter(typeof(object[]), "args");
        Expression[] argsExp = new Expression[ctorParameters.Length];

        for (int i = 0; i < ctorParameters.Length; i++)
        {
            Expression indexConstant = Expression.Constant(i);
            Type paramType = ctorParameters[i].ParameterType;

            Expression paramAccessorExp = Expression.ArrayIndex(paramsArray, indexConstant);

            // Expression.Convert unboxes value types and casts references. An argument of the
            // wrong type throws InvalidCastException when the delegate runs, and an array shorter
            // than the parameter list throws an index exception.
            Expression paramCastExp = Expression.Convert(paramAccessorExp, paramType);

            argsExp[i] = paramCastExp;
        }

        NewExpression newExp = Expression.New(ctor, argsExp);

        LambdaExpression lambda = Expression.Lambda(typeof(ObjectActivator<T>), newExp, paramsArray);

        ObjectActivator<T> compiled = (ObjectActivator<T>)lambda.Compile();
        return compiled;
    }
}
