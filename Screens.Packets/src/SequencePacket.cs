/*
 * Names a sequence and keeps its layouts, in order, in an observable collection that starts empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class SequencePacket
	{
		public string SequenceName { get; set; }
		public ObservableCollection<SequenceLayout> Layouts { get; set; } = new ObservableCollection<SequenceLayout>();
	}
}
