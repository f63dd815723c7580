using evdaro.Licensing;
using evdaro.Licensing.Activation;
using evdaro.Licensing.Xml;
using Activator = evdaro.Licensing.Activation.Activator;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// Licensing stays in force: the licence sources the licence base reads (licence files beside the
/// program under its product names, the online activation) find no licence and refuse what they
/// find. VirtualLicenseBase (source choice, demo mode) can't be built here: its constructor takes
/// a System.Windows.Application, and VirtualLicenseManager's reads Application.Current.
/// </summary>
public class LicensingTests : IDisposable
{
	private const string Text = "<License><Product Name=\"PelvaNorExchange\"/><Field Name=\"email\" Value=\"a@b.c\"/></License>";

	private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

	public void Dispose() => Directory.Delete(this._folder, true);

	[Fact]
	public void WithoutALicenceFileOrAnActivationNothingIsLicensed()
	{
		// As VirtualLicenseManager registers its product names and adds its online activation.
		var files = new XmlLicensing(LicensingSettings.ForExchange, [this._folder]);
		var activation = new Activator(new OnlineActivationSettings(), LicensingSettings.ForExchange);
		activation.Evaluate();

		Assert.Equal(LicensingStates.NoLicenseFilePresent, files.Evaluate());
		Assert.False(files.HasAnyLicense);
		Assert.Equal(LicensingStates.NoLicenseFilePresent, activation.State);
	}

	/// <summary>
	/// A licence file beside the program is found and refused: nothing can check its signature.
	/// </summary>
	[Theory]
	[InlineData(LicensingSettings.ForExchange, "PelvaNorExchange.Race.licx")]
	[InlineData(LicensingSettings.ForExchangeSuite, "PelvaNorExchangeSuite.Race.license.xml")]
	public void ALicenceFileIsFoundAndRefused(string productName, string filename)
	{
		File.WriteAllText(Path.Combine(this._folder, filename), Text);
		var files = new XmlLicensing(productName, [this._folder]);

		Assert.Equal(LicensingStates.LicenseParsingError, files.Evaluate());
		Assert.True(files.HasAnyLicense);
		Assert.False(files.License.IsValid);
		Assert.Null(files.GetField("email"));
	}

	[Fact]
	public async Task AStoredActivationIsRefusedAndNoneCanBeMade()
	{
		var settings = new OnlineActivationSettings { KeyCode = "K-1", LicenseText = Text };
		var activation = new Activator(settings, LicensingSettings.ForExchange);
		activation.Evaluate();

		Assert.Equal(LicensingStates.LicenseParsingError, activation.State);
		Assert.False(activation.License.IsValid);

		var result = await activation.ActivateAsync(true);
		Assert.Equal((false, ActivationMessages.HttpException), (result.IsSuccess, result.Message));
		Assert.Equal(Text, settings.LicenseText);
	}
}
