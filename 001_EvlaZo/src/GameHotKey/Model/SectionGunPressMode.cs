namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// One section of a sectioned gun press: the aim offset of each step, the delay between
    /// steps, and how long the section runs (ms).
    /// </summary>
    public class SectionGunPressMode
    {
        public int AimOffsetX { get; set; }

        public int AimOffsetY { get; set; }

        public int AimOffsetDelay { get; set; }

        public int Delay { get; set; }
    }
}
