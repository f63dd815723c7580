/*
 * Is a LayoutPacket plus a ShouldBeOnlyLayout flag that starts true; its ToString uses
 * LoadAndShowLayoutPacket's format except for the type name.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ShowLayoutPacket : LayoutPacket
	{
		public bool ShouldBeOnlyLayout { get; set; } = true;

		public override string ToString()
		{
			return string.Format(
				"ShowLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}, ShouldBeOnlyLayout={6}",
				this.LayoutName,
				this.Filename,
				this.Properties.Count,
				this.Methods.Count,
				this.IsForegroundLayout,
				this.IsBackgroundLayout,
				this.ShouldBeOnlyLayout
			);
		}
	}
}
