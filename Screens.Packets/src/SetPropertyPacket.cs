/*
 * Sets one property of a named element to a value of any type, and ToString prints all three.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class SetPropertyPacket : BaseLayoutPacket
	{
		/// <summary>
		/// PropertyNames is a shared static array of property names; nothing here checks
		/// PropertyName against it.
		/// </summary>
		static public string[] PropertyNames = new string[] { "Text", "Visibility", "Foreground", "Background", "Fill", "TargetTime", "ChangeInterval", "Path", "Source" };

		public string ElementName { get; set; }
		public string PropertyName { get; set; }

		public object Value { get; set; }

		public override string ToString()
		{
			return string.Format(
				"SetPropertyPacket: ElementName={0}, PropertyName={1}, Value={2}",
				this.ElementName,
				this.PropertyName,
				this.Value
			);
		}
	}
}
