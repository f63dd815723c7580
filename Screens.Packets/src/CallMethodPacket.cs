using System;
using System.Linq;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class CallMethodPacket : BaseLayoutPacket
	{
		/// <summary>
		/// Method names known to callers; MethodName itself is not checked against this list.
		/// </summary>
		static public string[] MethodNames = new string[] { "Start", "StartWithTime", "Stop", "Set" };

		public string ElementName { get; set; }
		public string MethodName { get; set; }
		public object[] Values { get; set; }

		/// <summary>
		/// Lists each element of Values; a missing Values or a null element shows as empty.
		/// </summary>
		public override string ToString()
		{
			return "CallMethodPacket: ElementName=" + this.ElementName + ", MethodName=" + this.MethodName + ", Values=" + string.Join(", ", (this.Values ?? new object[0]).Select(v => v?.ToString()));
		}
	}
}
