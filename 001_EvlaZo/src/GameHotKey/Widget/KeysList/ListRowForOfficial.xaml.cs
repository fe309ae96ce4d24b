namespace EvlaZo.GameHotKey.Widget.KeysList
{
    public partial class ListRowForOfficial : System.Windows.Controls.UserControl
    {
    }
}
