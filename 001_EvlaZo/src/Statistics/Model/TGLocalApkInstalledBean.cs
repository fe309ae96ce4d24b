/*
 * App record subtype with no extra fields, routed by type to sendLocalApkInstalled.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGLocalApkInstalledBean: ApkBean
    {
    }
}
