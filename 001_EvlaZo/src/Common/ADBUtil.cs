/*
 * Enumerations for how request data is supplied (text, bytes or a file path) and how results
 * return.
 */
using System;
using System.Drawing.Imaging;
using System.Linq.Expressions;
using System.Management;
using System.Net.Sockets;

namespace EvlaZo.Common
{
    public enum PostDataType
    {
        String,
        Byte,
        FilePath
    }
    public enum ResultType
    {
        String,
        Byte
    }
}
