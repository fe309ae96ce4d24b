// Stand-in for HandyControl, written from the program's uses: the two ends of a RangeSlider.
namespace HandyControl.Data
{
    public struct DoubleRange
    {
        public DoubleRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; set; }

        public double End { get; set; }
    }
}
