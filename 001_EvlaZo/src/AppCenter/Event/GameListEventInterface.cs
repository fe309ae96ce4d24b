/*
 * Two single-method interfaces for objects that can be asked to run a named check.
 */
namespace EvlaZo.AppCenter.Event
{
    public interface ITGWebUserCheckVip
    {
        void checkLoginAndVipState();
    }

    public interface ITGWebUserVipForShowMouseOnMoblie
    {
        void CheckShowMouseOnMoblie();
    }
}
