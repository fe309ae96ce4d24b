namespace EvlaZo.GameHotKey.Widget.KeysList.KeyListViewModel
{
    public class KeySelectViewModel
    {
    }
}
