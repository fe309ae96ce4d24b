/*
 * Record of one package's accumulated play time, with its name, creation-time text and account.
 */
namespace EvlaZo.Control.Others.PopularStatistics
{
    public class GamePopularStatisticsModel
    {
        //游戏包名、启动时间、游戏时长
        public string PackageName { get; set; }
        public string CreateTime { get; set; }
        public long PlayTime { get; set; }
        public string UrAct { get; set; }
    }
}
