/*
 * Is a LoadLayoutPacket plus a ShouldBeOnlyLayout flag that starts true; ToString lists the names
 * and flags and the counts of properties and methods, not their contents.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class LoadAndShowLayoutPacket : LoadLayoutPacket
	{
		public bool ShouldBeOnlyLayout { get; set; } = true;

		public override string ToString()
		{
			return string.Format(
				"LoadAndShowLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}, ShouldBeOnlyLayout={6}",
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
