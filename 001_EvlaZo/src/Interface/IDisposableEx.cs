/*
 * Declares a disposable contract with separate Clear and Reset operations.
 */
using System;

namespace EvlaZo.Interface
{
    public interface IDisposableEx : IDisposable
    {
        void Clear();
        void Reset();
    }
}
