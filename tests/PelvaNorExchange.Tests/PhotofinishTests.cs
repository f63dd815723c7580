using evdaro.Competition;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Models;
using PelvaNorExchange.PhotofinishSync;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// Photofinish sync where it runs without WPF: the socket port's framing for each protocol, and which
/// compared results are sent to the server. The parsers, the port's line handling and the comparison
/// with the server's raw data read Application.Current.
/// </summary>
public class PhotofinishTests
{
	[Theory]
	[InlineData(PhotofinishSocketProtocols.OptiXml, new byte[0], new byte[] { 13 }, 4532)]
	[InlineData(PhotofinishSocketProtocols.VolaVideoFinish, new byte[] { 2 }, new byte[] { 10 }, 7400)]
	public void EachSocketProtocolGetsItsFramingAndPortOnTheSameHost(PhotofinishSocketProtocols protocol, byte[] lineBegin, byte[] lineEnd, int port)
	{
		var settings = new ResultsPortSettings();
		settings.TcpClient.RemoteHost = "finish-camera";
		settings.LineBegin = [2];

		settings.ToDefault(protocol);

		Assert.Equal(lineBegin, settings.LineBegin);
		Assert.Equal(lineEnd, settings.LineEnd);
		Assert.Equal(("finish-camera", port), (settings.TcpClient.RemoteHost, settings.TcpClient.RemotePort));
	}

	[Theory]
	[InlineData(ResultState.Synced, "5", false, true)]
	[InlineData(ResultState.TimeDiffers, "5", true, true)]
	[InlineData(ResultState.BibNotOnOtherSide, "5", true, true)]
	[InlineData(ResultState.MultipleResultsSameBib, "5", true, true)]
	[InlineData(ResultState.ZeroTime, "5", false, false)]
	[InlineData(ResultState.Unknown, "5", false, false)]
	[InlineData(ResultState.TimeDiffers, "0", false, false)]
	[InlineData(ResultState.BibNotOnOtherSide, "", false, false)]
	public void TheStateDecidesWhatTheSyncAndTheUploadSend(ResultState state, string bib, bool sentBySync, bool sentByUpload)
	{
		// As the parsers read it: a row with no bib has none.
		var result = new PhotofinishResult { Bib = Bib.FromString(bib), State = state };

		Assert.Equal((sentBySync, sentByUpload), (result.NeedsSyncing, result.CanBeUploaded));
	}
}
