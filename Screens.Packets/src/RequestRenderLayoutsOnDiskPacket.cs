/*
 * Has no members, so its type alone is the whole message.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class RequestRenderLayoutsOnDiskPacket
	{
	}
}
