/*
 * Carries only base fields; StatisticsQueue routes it by type to sendTGInstall.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGInstallBean : StatisticsBaseBean
    {

    }
}
