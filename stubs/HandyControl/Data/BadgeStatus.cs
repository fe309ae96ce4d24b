// Stand-in for HandyControl, written from the program's uses: how a Badge marks its content.
namespace HandyControl.Data
{
    public enum BadgeStatus
    {
        /// <summary>The number in Value, in a red mark at the top right corner.</summary>
        Text,

        /// <summary>A small red dot at the top right corner.</summary>
        Dot
    }
}
