namespace EvlaZo.GameHotKey.SmartCastings
{
    /// <summary>
    /// A colour with its alpha channel, as picked from the screen shot or read from the smart
    /// casting settings ("a,r,g,b").
    /// </summary>
    public class ColorARGB
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }
}
