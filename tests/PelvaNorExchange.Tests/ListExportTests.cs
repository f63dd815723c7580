using evdaro.PelvaNor.WebServer;
using PelvaNorExchange.ListsExporter;
using PelvaNorExchange.Models;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// A list export's set, up to its request: the list name the results-server stand-in gives, through
/// Models.PelvaNorList into the set's listname, a duplicated group, and the CSV settings the request and
/// the group file take. The export itself (ListsExporter.Export, the group merge) reads Application.Current.
/// </summary>
public class ListExportTests : IClassFixture<EventClientTests.Server>
{
	private readonly EventClientTests.Server _server;

	public ListExportTests(EventClientTests.Server server)
	{
		_server = server;
	}

	[Fact]
	public async Task AServerListBecomesTheSetsListNameInTheRequest()
	{
		var client = await _server.Client().GetEventClientAsync();

		// PelvaNor.RefreshListsAsync, then ListExportsView.SetList
		var list = new PelvaNorList(Assert.Single(await client.GetListsAsync()).ApiName);
		var set = new ListsExportSet { ListGroup = list.Group, ListName = list.Name };

		Assert.Equal(("Results", "Overall", "Results|Overall"), (list.Group, list.Name, list.ApiName));
		Assert.Equal(("Results%7COverall", "0", ""), (set.EncodedListName, set.EncodedContestIds, set.EncodedResultSelector));
	}

	[Theory]
	[InlineData("Results|M&W 10 km", "Results", "M&W 10 km", "Results%7CM%26W%2010%20km")]
	[InlineData("Results|Age|Club", "Results", "Age|Club", "Results%7CAge%7CClub")]
	public void TheNameSplitsAtItsFirstPipeAndIsSentEscaped(string serverName, string group, string name, string listname)
	{
		var list = new PelvaNorList(serverName);

		Assert.Equal((group, name, serverName), (list.Group, list.Name, list.ApiName));
		Assert.Equal(listname, new ListsExportSet { ListGroup = list.Group, ListName = list.Name }.EncodedListName);
	}

	[Fact]
	public void ADuplicatedGroupExportsInTheGroupsFormat()
	{
		// ListExportsView.DuplicateGroup_Click
		var group = new ListsExportGroup { Order = 1, Name = "Results", ExportType = ExportTypes.Csv };
		var settings = new ListsSettings { ExportGroups = { group } };

		// the format the duplicate's sets are fetched in
		Assert.Equal("csv", group.Duplicate(settings).GetFormat());
	}

	[Theory]
	[InlineData(ExportCsvSeparators.Comma, ExportCharsets.Utf8Bom, ",", "utf-8-bom", 65001, 3)]
	[InlineData(ExportCsvSeparators.Semicolon, ExportCharsets.Utf8, ";", "utf-8", 65001, 0)]
	[InlineData(ExportCsvSeparators.Tab, ExportCharsets.Iso885915, "tab", "iso-8859-15", 28605, 0)]
	public void CsvSettingsGiveTheRequestsValuesAndTheGroupFilesEncoding(ExportCsvSeparators separator, ExportCharsets charset,
		string separatorValue, string charsetValue, int codePage, int preambleLength)
	{
		// as ListsExporter.ExportSafe does before it exports
		System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		var settings = new ListsSettings { CsvExportSeparator = separator, Charset = charset };

		var encoding = settings.GetExportEncoding();

		Assert.Equal((separatorValue, charsetValue), (settings.GetCsvSeparatorString(), settings.GetCharsetString()));
		Assert.Equal((codePage, preambleLength), (encoding.CodePage, encoding.GetPreamble().Length));
	}
}
