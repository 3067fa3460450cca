/*
 * Tests that the static service locator keeps the first registration for an interface, starts it
 * once, and returns false for a later registration of another interface.
 */
using DorlaRia;
using Xunit;

namespace DorlaRia.Tests
{
	public class ServiceLocatorTests
	{
		class CountingService : AbstractService
		{
			public int Starts;
			public override void Start() { Starts++; }
			public override void Cleanup(bool triggeredManually) { }
		}

		[Fact]
		public void RegistrationKeepsTheFirstAndClosesOnceServicesStart()
		{
			// Clearing the shared static state first keeps earlier tests from affecting which
			// registration wins.
			ServiceLocator.Clear();
			var first = new CountingService();
			Assert.True(ServiceLocator.TryRegister<IService>(first));
			Assert.False(ServiceLocator.TryRegister<IService>(new CountingService()));

			ServiceLocator.StartServices();
			Assert.Same(first, ServiceLocator.Get<IService>());
			Assert.Equal(1, first.Starts);
			// This interface has no earlier registration, yet the test expects false after
			// StartServices.
			Assert.False(ServiceLocator.TryRegister<ISettingsService>(null));
			ServiceLocator.Clear();
		}
	}
}
