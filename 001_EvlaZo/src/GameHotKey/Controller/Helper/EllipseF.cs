namespace EvlaZo.GameHotKey.Controller.Helper
{
    /// <summary>
    /// Axis-aligned ellipse hit test; A and B are half-width and half-height.
    /// </summary>
    public struct EllipseF
    {
        /// <summary>
        /// 圆心 Cx, Cy
        /// </summary>
        public double Cx, Cy;

        /// <summary>
        /// 长轴 a = 宽 / 2
        /// </summary>
        public double A;

        /// <summary>
        /// 短轴 b = 高 / 2
        /// </summary>
        public double B;

        /// <summary>
        /// a * a
        /// </summary>
        private double _a2;
        /// <summary>
        /// b * b
        /// </summary>
        private double _b2;
        /// <summary>
        /// (a * b) * (a * b)
        /// </summary>
        private double _a2b2;

        public EllipseF(double cx, double cy, double a, double b)
        {
            Cx = cx;
            Cy = cy;
            this.A = a;
            this.B = b;
            // Squares are cached so Contains needs only multiplications.
            this._a2 = a * a;
            this._b2 = b * b;
            _a2b2 = _a2 * _b2;
        }

        /// <summary>
        ///  x,y 坐标点是否在椭圆内
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Contains(double x, double y)
        {
            var x2 = x - Cx;
            var y2 = y - Cy;
            var xx2 = x2 * x2;
            var yy2 = y2 * y2;
            // 保证下不会产生 NAN 值
            return xx2 * _b2 + yy2 * _a2 <= _a2b2;
        }

        /// <summary>
        ///  x,y 坐标点是否在椭圆外
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool IsOutside(double x, double y)
        {
            return !Contains(x, y);
        }
    }
}
