/*
 * Adds a last-version string, which the constructor sets to empty rather than leaving it null.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class TGUpgradeBean : StatisticsBaseBean
    {
        private String LastVersion;

        public TGUpgradeBean()
        {
            this.lastVersion = "";
        }

        public String lastVersion { get { return LastVersion; } set { LastVersion = value; } }
    }
}
