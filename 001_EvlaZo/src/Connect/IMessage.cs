/*
 * Handles a numeric message with two parameters, optionally returning a result.
 */
using System;

namespace EvlaZo.Connect
{
    public interface IMessage
    {
        Int32? HandleMessage(UInt32 message, UInt32 wParam, UInt32 lParam);
           
    }
}
