/*
 * Checks TGWebUserHandler and BuyVipNoticeHandler in their newly built state, and how
 * updateCheckTime reads vip_timeout_check from a DES-encrypted JSON answer.
 */
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Control.Main.BuyVipNotice;
using Xunit;

namespace EvlaZo.Tests.Web
{
    /// <summary>
    /// The account answer that the app center page hands to TGWebUserHandler (its "getVipInfoHidden#..."
    /// call), and the membership checks the program asks of it.
    /// </summary>
    [Collection("Log")]
    public class AccountAnswerTests
    {
        [Fact]
        public void MembershipCheckRefusesANonMember()
        {
            // A new handler with no account answer counts as a non-member.
            TGWebUserHandler user = new TGWebUserHandler();
            Assert.False(user.isVip());
            Assert.False(user.checkUserVipState());
            Assert.False(user.isVipCheck(1));
            Assert.False(user.isVipCheck(2));
        }

        [Fact]
        public void PurchaseNoticeDoesNotPopBeforeItsPageWasFetched()
        {
            BuyVipNoticeHandler notice = new BuyVipNoticeHandler();
            Assert.False(notice.CanPopUp());
        }

        [Fact]
        public void CheckPeriodIsTakenFromTheFirstReadableAccountAnswerOnly()
        {
            TGWebUserHandler user = new TGWebUserHandler();
            user.updateCheckTime("not an encrypted answer");
            // Text that does not decrypt, and a readable answer without the field, both leave the
            // period null.
            user.updateCheckTime(DesUtil.Encrypt("{\"email\":\"\"}"));
            Assert.Null(user.getVipTimeoutCheck());
            user.updateCheckTime(DesUtil.Encrypt("{\"vip_timeout_check\":\"30000\"}"));
            Assert.Equal("30000", user.getVipTimeoutCheck());
            // Once a period is set, a later answer does not change it.
            user.updateCheckTime(DesUtil.Encrypt("{\"vip_timeout_check\":\"45000\"}"));
            Assert.Equal("30000", user.getVipTimeoutCheck());
        }
    }
}
