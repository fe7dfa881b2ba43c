// Stand-in for Microsoft.Practices.Unity.InterceptionExtension (Unity.Interception 3.x): the handler
// attribute, the call handler and the method invocation as a handler pipeline sees them.
using System;
using System.Reflection;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    public interface ICallHandler
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);

        int Order { get; set; }
    }

    public interface IMethodInvocation
    {
        IParameterCollection Arguments { get; }

        MethodBase MethodBase { get; }
    }

    /// <summary>
    /// Empty in this stub, unlike Unity's IMethodReturn, which exposes the return value, any
    /// exception and the output parameters.
    /// </summary>
    public interface IMethodReturn
    {
    }

    public interface IParameterCollection
    {
        int Count { get; }

        object this[int index] { get; }

        string ParameterName(int index);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Interface)]
    public abstract class HandlerAttribute : Attribute
    {
        public abstract ICallHandler CreateHandler(IUnityContainer container);
    }
}
