namespace EvlaZo.GameHotKey.SmartCastings
{
    /// <summary>
    /// Plain colour holder. Channels are not range-checked, and the parameterless constructor
    /// leaves all three at 0.
    /// </summary>
    public class ColorRGB
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ColorRGB(int r, int g, int b)
        {
            this.R = r;
            this.G = g;
            this.B = b;
        }
        public ColorRGB()
        {
        }
        /// <summary>
        /// R
        /// </summary>
        public int R { get; set; }

        /// <summary>
        /// G
        /// </summary>
        public int G { get; set; }
        /// <summary>
        /// B
        /// </summary>
        public int B { get; set; }
    }
}
