/*
 * Statistics record that adds a user name to the shared base fields.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class IntegralBean : StatisticsBaseBean
    {
        private String Username;
        public String username { get { return Username; } set {Username = value; } }
    }
}
