/*
 * Groups packets of any type in one list; ToString prints their count and then each packet's own
 * text, joined by commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class BatchPacket : BaseLayoutPacket
	{
		public override string ToString()
		{
			return string.Format(
				"BatchPacket: {0} packets ({1})",
				this.Packets.Count,
				string.Join(", ", this.Packets.Select(p => p.ToString()))
			);
		}

		/// <summary>
		/// Starts as an empty list, so a new batch prints 0 packets.
		/// </summary>
		public List<object> Packets { get; set; } = new List<object>();
	}
}
