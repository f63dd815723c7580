/*
 * Describes a layout to act on: its file, the property settings and method calls to apply to its
 * elements, and whether it is a foreground or a background layout. Clone builds a new packet with
 * fresh Properties and Methods collections and a new entry for each source entry, so adding or
 * removing entries on the copy leaves the source collections untouched.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class LayoutPacket : BaseLayoutPacket
	{
		public string Filename { get; set; }
		public ObservableCollection<SetPropertyPacket> Properties { get; set; } = new ObservableCollection<SetPropertyPacket>();
		public ObservableCollection<CallMethodPacket> Methods { get; set; } = new ObservableCollection<CallMethodPacket>();
		public bool IsForegroundLayout { get; set; }
		public bool IsBackgroundLayout { get; set; }

		public LayoutPacket Clone()
		{
			LayoutPacket result = new LayoutPacket();
			result.Filename = Filename;
			result.LayoutName = LayoutName;
			result.IsForegroundLayout = IsForegroundLayout;
			result.IsBackgroundLayout = IsBackgroundLayout;
			foreach (SetPropertyPacket property in Properties)
			{
				result.Properties.Add(new SetPropertyPacket()
				{
					ElementName = property.ElementName,
					PropertyName = property.PropertyName,
					Value = property.Value
				});
			}
			foreach (CallMethodPacket method in Methods)
			{
				// The new entry points to the same Values array as the source, so changing an item
				// in it shows in both packets.
				result.Methods.Add(new CallMethodPacket()
				{
					ElementName = method.ElementName,
					MethodName = method.MethodName,
					Values = method.Values
				});
			}
			return result;
		}
	}
}
