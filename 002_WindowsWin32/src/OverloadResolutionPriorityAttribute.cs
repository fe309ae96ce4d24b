#pragma warning disable

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// .NET Framework 4.8 lacks this attribute; the C# compiler reads it by name. An overload with a
    /// higher priority is preferred over the others that apply, so PInvoke.cs's SafeHandle
    /// wrappers win over the raw declarations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        public OverloadResolutionPriorityAttribute(int priority) => this.Priority = priority;

        public int Priority { get; }
    }
}
