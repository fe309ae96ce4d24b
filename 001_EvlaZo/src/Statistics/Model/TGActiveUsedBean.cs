/*
 * Statistics record with a connection count; the constructor raises it from the field default 0 to
 * 1.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGActiveUsedBean : StatisticsBaseBean
    {
        private int ConnectionNum = 0;

        public TGActiveUsedBean()
        {
            this.connectionNum = 1;
        }

        public int connectionNum { get { return ConnectionNum; } set { ConnectionNum = value; } }
    }
}
