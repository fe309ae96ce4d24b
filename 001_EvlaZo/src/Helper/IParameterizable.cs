using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Receives a variable number of untyped arguments; implementers must check the count and the
    /// types themselves.
    /// </summary>
    public interface IParameterizable
    {
        void Update(params object[] parameters);
    }

}
