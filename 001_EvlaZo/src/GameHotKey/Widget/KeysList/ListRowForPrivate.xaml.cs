namespace EvlaZo.GameHotKey.Widget.KeysList
{
    public partial class ListRowForPrivate : System.Windows.Controls.UserControl
    {
    }
}
