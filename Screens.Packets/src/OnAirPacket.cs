/*
 * Carries a screenshot as raw bytes in one public field.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class OnAirPacket
	{
		public byte[] Screenshot;
	}
}
