/*
 * Lists the elements of one layout file; ToString shows the file name and element count, and
 * Elements starts empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RenderLayoutOnDisk
	{
		public string Filename { get; set; }
		public List<RenderLayoutOnDiskElement> Elements { get; set; } = new List<RenderLayoutOnDiskElement>();

		public override string ToString()
		{
			return string.Format("{0} => {1} Elements", this.Filename, this.Elements.Count);
		}
	}
}
