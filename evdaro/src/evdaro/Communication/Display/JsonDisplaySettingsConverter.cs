using evdaro.Communication.Display.Alge;
using evdaro.Communication.Display.Mled;
using evdaro.Settings;

namespace evdaro.Communication.Display;

/// <summary>
/// Keeps a port declared as <see cref="CommunicationSettings"/> as the settings of its display
/// (written with its type's name in "$type").
/// </summary>
public class JsonDisplaySettingsConverter : CustomJsonConverter<CommunicationSettings>
{
	public JsonDisplaySettingsConverter() : base([typeof(CommunicationSettings), typeof(FdsMledDisplaySettings), typeof(AlgeDlineDisplaySettings)])
	{
	}
}
