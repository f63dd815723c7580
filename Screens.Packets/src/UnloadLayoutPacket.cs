/*
 * Adds only a ToString that prints the inherited LayoutName; BypassHistory is not shown.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class UnloadLayoutPacket : BaseLayoutPacket
	{
		public override string ToString()
		{
			return "UnloadLayoutPacket: LayoutName=" + this.LayoutName;
		}
	}
}
