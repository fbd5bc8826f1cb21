using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Engine")]
	public class GlobalDataTests
	{
		[Fact]
		public void EnergyRecoversOnePointPerTenMinutesUpToTheMaximum()
		{
			// As InitSystem builds it: at most 5, one point per 10 minutes.
			CSGlobalData.EnergySystem energy = new CSGlobalData.EnergySystem(5, 10, "2", "1250");
			energy.CheckRecovery();
			Assert.Equal(4, energy.Energy);	// 1250 s hold two whole periods

			energy.Reset("1", "599");
			energy.CheckRecovery();
			Assert.Equal(1, energy.Energy);

			energy.Reset("1", "3600");
			energy.CheckRecovery();
			Assert.Equal(5, energy.Energy);	// six periods, but capped
		}

		[Fact]
		public void BankSpendsWhatItHasAndRefusesMore()
		{
			new GameObject("Audio").AddComponent<CSAudioControl>();	// a spend plays its sound
			CSGlobalData.BankSystem bank = new CSGlobalData.BankSystem(0x1F2E3D4C5B6A7988UL, "100", "5");
			Assert.False(bank.UseCoin2(150, "1"));
			Assert.Equal(100UL, bank.Coins);
			Assert.True(bank.UseCoin2(40, "1"));
			Assert.Equal(60UL, bank.Coins);
			Assert.False(bank.UseJade2(6, "2"));
			Assert.Equal(5UL, bank.Jades);
		}
	}
}
