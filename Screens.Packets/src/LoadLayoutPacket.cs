/*
 * Is a LayoutPacket that adds only a ToString listing the layout and file names, the two layout
 * flags and how many properties and methods it carries.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class LoadLayoutPacket : LayoutPacket
	{
		public override string ToString()
		{
			return string.Format(
				"LoadLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}",
				this.LayoutName,
				this.Filename,
				this.Properties.Count,
				this.Methods.Count,
				this.IsForegroundLayout,
				this.IsBackgroundLayout
			);
		}
	}
}
