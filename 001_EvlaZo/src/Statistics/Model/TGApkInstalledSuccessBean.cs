/*
 * Adds no fields; StatisticsQueue routes it by type to sendApkInstalledSuccess.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGApkInstalledSuccessBean : ApkBean
    {

    }
}
