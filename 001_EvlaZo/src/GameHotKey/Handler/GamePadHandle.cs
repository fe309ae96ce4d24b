/*
 * Implements IDisposable with a Dispose method that performs no work.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using EvlaZo.GameHotKey.Receiver;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Handler
{
    public class GamePadHandle : IDisposable
    {
        public void Dispose()
        {

        }
    }
}
