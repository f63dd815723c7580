/*
 * Names one layout and nothing else, and has no ToString override.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RequestPreviewPacket
	{
		public string LayoutName { get; set; }
	}
}
