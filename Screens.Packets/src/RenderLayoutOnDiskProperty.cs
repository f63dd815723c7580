/*
 * Names one property and its type; ToString prints the name followed by the type in parentheses.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RenderLayoutOnDiskProperty
	{
		public string PropertyName { get; set; }
		public string PropertyType { get; set; }

		public override string ToString()
		{
			return this.PropertyName + " (" + this.PropertyType + ")";
		}
	}
}
