/*
 * Holds only the inherited base fields and adds nothing beyond them.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGUninstallBean : StatisticsBaseBean
    {

    }
}
