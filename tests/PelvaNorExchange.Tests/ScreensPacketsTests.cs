/*
 * Checks the Screens packets through Newtonsoft.Json. DataContext is written as a string that
 * holds the serialized object, and it is read back as an ExpandoObject, or an ExpandoObject array
 * for a JSON array. Null stays null, and other text is refused. The tests also cover a
 * SetGlobalPacket round trip, CallMethodPacket.ToString with missing or null values, and how deep
 * LayoutPacket.Clone copies.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Screens.Packets;
using Xunit;

namespace PelvaNorExchange.Tests
{
	public class ScreensPacketsTests
	{
		[Fact]
		public void DataContextObjectAndArrayComeBackThroughJson()
		{
			var packet = new SetDataContextPropertyPacket { LayoutName = "Results", DataContext = new { Bib = 12, Name = "Muster" } };
			string json = JsonConvert.SerializeObject(packet);
			// The object is written as a string value, so the text after the property name opens
			// with a quote followed by a brace.
			Assert.Contains("\"DataContext\":\"{", json);

			var back = JsonConvert.DeserializeObject<SetDataContextPropertyPacket>(json);
			IDictionary<string, object> context = Assert.IsType<ExpandoObject>(back.DataContext);
			Assert.Equal("Results", back.LayoutName);
			// Newtonsoft reads JSON integers as long, so the bib comes back as 12L, not as an int.
			Assert.Equal(12L, context["Bib"]);
			Assert.Equal("Muster", context["Name"]);

			// The same packet with an array: each element comes back as its own ExpandoObject.
			packet.DataContext = new[] { new { Rank = 1 }, new { Rank = 2 } };
			var rows = Assert.IsType<ExpandoObject[]>(JsonConvert.DeserializeObject<SetDataContextPropertyPacket>(JsonConvert.SerializeObject(packet)).DataContext);
			Assert.Equal(2L, ((IDictionary<string, object>)rows[1])["Rank"]);
		}

		[Fact]
		public void DataContextNullStaysNullAndOtherTextIsRefused()
		{
			Assert.Null(JsonConvert.DeserializeObject<SetDataContextPropertyPacket>("{\"DataContext\":null}").DataContext);
			// A string that holds an empty object but starts with a space is refused with
			// NotSupportedException, so the text is not trimmed before it is checked.
			Assert.Throws<NotSupportedException>(() => JsonConvert.DeserializeObject<SetDataContextPropertyPacket>("{\"DataContext\":\" {}\"}"));
		}

		[Fact]
		public void GlobalTextValueComesBackThroughJson()
		{
			var packet = new SetGlobalPacket { Key = "Leader", Value = "Muster" };
			Assert.Equal("Muster", JsonConvert.DeserializeObject<SetGlobalPacket>(JsonConvert.SerializeObject(packet)).Value);
		}

		[Fact]
		public void MethodCallWithoutOrWithNullValuesCanBeLogged()
		{
			// With Values unset, ToString still works and leaves nothing after "Values=".
			Assert.EndsWith("MethodName=Stop, Values=", new CallMethodPacket { ElementName = "Clock", MethodName = "Stop" }.ToString());
			// With values 5 and null, the text ends in "5, ", so the null entry prints as nothing
			// instead of throwing.
			Assert.EndsWith("Values=5, ", new CallMethodPacket { ElementName = "Clock", MethodName = "Set", Values = new object[] { 5, null } }.ToString());
		}

		[Fact]
		public void LayoutCloneGivesNewPacketsWithTheSameValues()
		{
			var layout = new LayoutPacket { LayoutName = "Start", Filename = "start.xaml", IsForegroundLayout = true };
			layout.Properties.Add(new SetPropertyPacket { ElementName = "Name", PropertyName = "Text", Value = "Muster" });
			layout.Methods.Add(new CallMethodPacket { ElementName = "Clock", MethodName = "Start", Values = new object[] { 5 } });

			var clone = layout.Clone();

			// IsBackgroundLayout was never set and reads back false.
			Assert.Equal(("Start", "start.xaml", true, false), (clone.LayoutName, clone.Filename, clone.IsForegroundLayout, clone.IsBackgroundLayout));
			Assert.NotSame(layout.Properties[0], clone.Properties[0]);
			Assert.Equal(("Name", "Text", (object)"Muster"), (clone.Properties[0].ElementName, clone.Properties[0].PropertyName, clone.Properties[0].Value));
			Assert.NotSame(layout.Methods[0], clone.Methods[0]);
			Assert.Equal(("Clock", "Start"), (clone.Methods[0].ElementName, clone.Methods[0].MethodName));
			// The Values array itself is shared, not copied, so changing one of its elements shows
			// in both packets.
			Assert.Same(layout.Methods[0].Values, clone.Methods[0].Values);

			// The lists are new, so clearing the clone's list leaves the original with its one
			// property.
			clone.Properties.Clear();
			Assert.Single(layout.Properties);
		}
	}
}
