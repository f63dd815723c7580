/*
 * Reports that an element of a named layout finished, with a timestamp and a count; it declares
 * its own LayoutName instead of deriving from BaseLayoutPacket.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ElementFinishedPacket
	{
		public System.DateTime Timestamp { get; set; }
		public string LayoutName { get; set; }
		public string ElementName { get; set; }
		public int Count { get; set; }

		public override string ToString()
		{
			return string.Format(
				"ElementFinishedPacket: Timestamp={0}, LayoutName={1}, ElementName={2}, Count={3}",
				this.Timestamp,
				this.LayoutName,
				this.ElementName,
				this.Count
			);
		}
	}
}
