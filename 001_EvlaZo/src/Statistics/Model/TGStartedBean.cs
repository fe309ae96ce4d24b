/*
 * No fields of its own; routed by type to sendTGStarted.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGStartedBean : StatisticsBaseBean
    {

    }
}
