/*
 * Callbacks a key list row exposes: select its text, update it, and relay messages.
 */
using System.Windows;


namespace EvlaZo.GameHotKey.Widget.KeysList.IEvent
{
    public interface IListRowViewHandle
    {
        void TextSelectAll();



        void UpdataText();


        void CallBackForKeySelectViewModel(object handle, object msg, object wparam, object lparam);
    }
}
