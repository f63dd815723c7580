/*
 * Carries one log entry: when it happened, its type as free text, and its message.
 */
using System;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ServerLogPacket
	{
		public DateTime Timestamp { get; set; }
		public string LogType { get; set; }
		public string Message { get; set; }
	}
}
