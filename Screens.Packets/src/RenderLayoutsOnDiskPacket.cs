/*
 * Holds a working directory and a list of layout files that starts empty; ToString shows the
 * directory and the layout count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RenderLayoutsOnDiskPacket
	{
		public string WorkingDirectory { get; set; }
		public List<RenderLayoutOnDisk> Layouts { get; set; } = new List<RenderLayoutOnDisk>();

		public override string ToString()
		{
			return string.Format("{0} => {1} Layouts", this.WorkingDirectory, this.Layouts.Count);
		}
	}
}
