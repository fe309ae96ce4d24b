namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// The handle counts of ArrangementDragUI: all eight handles, or the corners only (the
    /// number of side handles is ignored).
    /// </summary>
    public static class Direction
    {
        public const int CORNERS_ONLY = 4;
    }
}
