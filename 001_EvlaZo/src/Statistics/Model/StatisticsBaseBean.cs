/*
 * Common fields of every statistics record: device ID, app version and product ID. Each is read
 * from AppCenterConstant in the constructor, so every derived record is stamped at creation.
 */
using System;
using EvlaZo.Common;

namespace EvlaZo.Statistics.Model
{
    public class StatisticsBaseBean
    {
        private String DeviceId = "";
        private String Version;
        private int ProductId = AppCenterConstant.getProductId();

        public StatisticsBaseBean()
        {
            this.version = AppCenterConstant.getTGBigVersion();
            this.deviceId = AppCenterConstant.getDeviceId();
            this.productId = AppCenterConstant.getProductId();
        }

        public String deviceId { get { return DeviceId; } set { DeviceId = value; } }
        public String version { get { return Version; } set { Version = value; } }


        /** 站点ID
         * */
        public int productId { get { return ProductId; } set { ProductId = value; } }

    }
}
