namespace EvlaZo.GameHotKey
{
    public class GameHotkeyValue : System.IDisposable
    {
    }
}
