/*
 * Settings holder with a dynamic-mode flag, two middle coordinates and four anchor values that all
 * default to zero, plus an area random value that defaults to 20.
 */
namespace EvlaZo.GameHotKey.Widget
{
	public class GameHotKeyForTargetDataModel
	{
		public bool IsDynamicMode
		{
			get;
			set;
		} = false;
		public double MiddleHor
		{
			get;
			set;
		} = 0;
		public double MiddleVer
		{
			get;
			set;
		} = 0;
		public double UpAnchorVal
		{
			get;
			set;
		} = 0;
		public double DownAnchorVal
		{
			get;
			set;
		} = 0;
		public double LeftAnchorVal
		{
			get;
			set;
		} = 0;
		public double RightAnchorVal
		{
			get;
			set;
		} = 0;
		public int AreaModeRandomVal
		{
			get;
			set;
		} = 20;
	}
}
