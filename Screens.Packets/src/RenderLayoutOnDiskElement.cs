/*
 * Names one element of a layout file and its type, with a list of its properties that starts
 * empty; ToString shows the name, the type and the property count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RenderLayoutOnDiskElement
	{
		public string ElementName { get; set; }
		public string ElementType { get; set; }
		public List<RenderLayoutOnDiskProperty> Properties { get; set; } = new List<RenderLayoutOnDiskProperty>();

		public override string ToString()
		{
			return string.Format("{0} ({1}) => {2} Properties", this.ElementName, this.ElementType, this.Properties.Count);
		}
	}
}
