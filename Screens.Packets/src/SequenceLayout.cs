/*
 * Is a LayoutPacket with two optional limits: seconds elapsed, which starts at 10, and a finished
 * count, which starts unset.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class SequenceLayout : LayoutPacket
	{
		public int? SecondsElapsed { get; set; } = 10;
		public int? CountFinished { get; set; } = null;
	}
}
