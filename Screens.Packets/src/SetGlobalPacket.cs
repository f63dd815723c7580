/*
 * Sets a keyed global value; Value goes through DataContextConverter as embedded JSON text, while
 * Values is a plain list of ExpandoObjects.
 */
using Newtonsoft.Json;
using Screens.Packets.Converter;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class SetGlobalPacket
	{
		public string Key { get; set; }
		[JsonConverter(typeof(DataContextConverter))]
		public object Value { get; set; }
		public List<ExpandoObject> Values { get; set; }
	}
}
