/*
 * Three handling states, with None set to -1 below Handle's zero.
 */
namespace EvlaZo.Control.GameHotKey.Control
{
    public enum HandleMode
    {
        None = -1,
        Handle=0,
        NotHandle=1
    }
}
