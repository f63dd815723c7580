/*
 * Checks the timing registries as the application builds them from two assemblies. It checks which
 * settings and device types are found and in what order, and that each default settings object
 * creates its matching device. It also checks that JsonTimingSettingsConverter restores a list of
 * ITimingSettings as their concrete types.
 */
using evdaro.Communication.AlgeTimyUsb;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Communication.Timing.Pelvanor;
using Xunit;

namespace PelvaNorExchange.Tests
{
	public class TimingTests
	{
		// the registries as App.cs builds them
		static readonly List<Type> settingsTypes = ITimingSettings.GetAllTimingSettingsTypes(typeof(TimingSettings).Assembly, typeof(AlgeTimyUsbTimingSettings).Assembly);
		/// <summary>
		/// Built once for the class and shared by both tests. The indexes 0 and 1 used below rely
		/// on the order the first test asserts.
		/// </summary>
		static readonly List<Type> timingTypes = ITiming.GetAllTimingTypes(typeof(Timing).Assembly, typeof(AlgeTimyUsb).Assembly);

		[Fact]
		public void RegistriesFindTheTimingTypesAndCreateTheDeviceOfNewSettings()
		{
			Assert.Equal(new[] { typeof(PelvanorUbidiumTimingSettings), typeof(AlgeTimyUsbTimingSettings) }, settingsTypes);
			Assert.Equal(new[] { typeof(PelvanorUbidium), typeof(AlgeTimyUsb) }, timingTypes);

			// ITiming.Create picks, from timingTypes, the device type that belongs to fresh
			// default settings of each registered type.
			Assert.IsType<PelvanorUbidium>(ITiming.Create(TimingSettings.CreateTimingSettings(settingsTypes[0]), timingTypes));
			Assert.IsType<AlgeTimyUsb>(ITiming.Create(TimingSettings.CreateTimingSettings(settingsTypes[1]), timingTypes));
		}

		[Fact]
		public void TheConverterReadsSettingsBackAsTheirRegisteredType()
		{
			var options = new System.Text.Json.JsonSerializerOptions { Converters = { new JsonTimingSettingsConverter(settingsTypes) } };
			var timings = new List<ITimingSettings> { new PelvanorUbidiumTimingSettings { Hostname = "device", Port = 5443 }, new AlgeTimyUsbTimingSettings() };

			// The list is written and read as ITimingSettings, so only the converter can bring
			// back each concrete class and the Ubidium host and port.
			var back = System.Text.Json.JsonSerializer.Deserialize<List<ITimingSettings>>(System.Text.Json.JsonSerializer.Serialize(timings, options), options);

			var ubidium = Assert.IsType<PelvanorUbidiumTimingSettings>(back[0]);
			Assert.Equal(("device", 5443), (ubidium.Hostname, ubidium.Port));
			Assert.IsType<AlgeTimyUsbTimingSettings>(back[1]);
		}
	}
}
