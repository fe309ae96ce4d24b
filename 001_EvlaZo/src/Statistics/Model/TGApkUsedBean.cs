/*
 * Marker subtype of the app record; StatisticsQueue dispatches it to sendApkUsed.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGApkUsedBean: ApkBean
    {

    }
}
