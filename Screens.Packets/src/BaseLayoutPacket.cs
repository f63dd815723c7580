/*
 * Base for packets aimed at one layout, holding its name and a BypassHistory flag.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class BaseLayoutPacket
	{
		public string LayoutName { get; set; }
		public bool BypassHistory { get; set; }
	}
}
