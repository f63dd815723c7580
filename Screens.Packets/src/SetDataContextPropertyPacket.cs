/*
 * Carries a data context for one layout; in JSON the object travels as a single string that holds
 * its own serialized JSON, by way of DataContextConverter.
 */
using Newtonsoft.Json;
using Screens.Packets.Converter;
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class SetDataContextPropertyPacket : BaseLayoutPacket
	{
		[JsonConverter(typeof(DataContextConverter))]
		public object DataContext { get; set; 
		}

		public override string ToString()
		{
			return string.Format(
				"SetDataContextPropertyPacket: LayoutName={0}, DataContext={1}",
				this.LayoutName,
				this.DataContext
			);
		}
	}
}
