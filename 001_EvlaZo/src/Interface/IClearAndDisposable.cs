/*
 * Declares a disposable contract that also offers a separate Clear operation.
 */
using System;

namespace EvlaZo.Interface
{
    public interface IClearAndDisposable : IDisposable
    {
        void Clear();
    }
}
