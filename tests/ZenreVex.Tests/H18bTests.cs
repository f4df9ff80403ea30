using Xunit;

namespace ZenreVex.Tests
{
	public class H18bTests
	{
		[Fact]
		public void Subscription_LicenceServerRefused_ShowsOnlyTheUnlicensedState()
		{
			var trialAnswer = LicenseProvider.TrialInfoAnswer;
			var licenseAnswer = LicenseProvider.LicenseInfoAnswer;
			try
			{
				// What the loader holds when the licence server gives no answer.
				LicenseProvider.TrialInfoAnswer = null;
				LicenseProvider.LicenseInfoAnswer = null;

				var subscription = new SubscriptionViewModel();

				Assert.False(subscription.IsTrialActive);
				Assert.Equal(0, subscription.DaysTrialLeft);
				Assert.False(subscription.IsSubscriptionActive);
				Assert.False(subscription.IsSubscriptionPurchasedOnce);
				Assert.Equal(0, subscription.DaysSubscriptionLeft);
				Assert.False(subscription.IsAllLimitsAvailable);
				Assert.Equal("NL25", subscription.NLMaxLimitString);
				Assert.Equal("Lim 1/2", subscription.LimMaxLimitString);
				Assert.Equal("9$ tournaments", subscription.TourneyMaxLimitString);
				Assert.True(subscription.PurchaseCommand.CanExecute(null));
				Assert.False(subscription.AddDaysCommand.CanExecute(null));
				Assert.False(subscription.ChangePlanCommand.CanExecute(null));
			}
			finally
			{
				LicenseProvider.TrialInfoAnswer = trialAnswer;
				LicenseProvider.LicenseInfoAnswer = licenseAnswer;
			}
		}
	}
}
