// Stand-in for HandyControl, written from the program's uses: where a Poptip opens beside its
// element.
namespace HandyControl.Data
{
    public enum PlacementType
    {
        Bottom
    }
}
