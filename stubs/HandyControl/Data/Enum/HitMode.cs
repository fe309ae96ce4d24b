// Stand-in for HandyControl, written from the program's uses: what opens a Poptip.
namespace HandyControl.Data.Enum
{
    public enum HitMode
    {
        /// <summary>Open while the mouse is over the element.</summary>
        Hover
    }
}
