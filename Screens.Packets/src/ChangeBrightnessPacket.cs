/*
 * Carries one integer brightness value with no range check, and ToString prints it.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ChangeBrightnessPacket
	{
		public int Brightness { get; set; }

		public override string ToString()
		{
			return string.Format(
				"ChangeBrightnessPacket: Brightness={0}",
				this.Brightness
			);
		}
	}
}
