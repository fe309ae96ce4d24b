using OpenCvSharp;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 区域找图: finds ImgMat (the picture ImgName) with similarity FindSim inside FindRect,
    /// given in the stored phone resolution.
    /// </summary>
    public class CommandForRectFindImage : CommandForBase
    {
        public string ImgName { get; set; }
        public Mat ImgMat { get; set; }
        public float FindSim { get; set; }
        public Rect FindRect { get; set; }

        public void RefreshRect(int x, int y, int w, int h)
        {
            FindRect = new Rect(x, y, w, h);
        }
    }
}
