/*
 * Holds screenshot bytes in a public field; no layout is named.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class PreviewPacket
	{
		public byte[] Screenshot;
	}
}
