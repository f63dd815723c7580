/*
 * Carries a storyboard name and an element name along with the inherited layout fields; ToString
 * shows null names as empty text.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]

	public class AnimateStoryboardPacket : BaseLayoutPacket
	{
		public string StoryboardName { get; set; }
		public string ElementName { get; set; }

		public override string ToString()
		{
			return "AnimateStoryboardPacket: StoryboardName=" + this.StoryboardName + ", ElementName=" + this.ElementName;
		}
	}
}
