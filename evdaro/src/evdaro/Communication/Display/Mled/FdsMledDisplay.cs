namespace evdaro.Communication.Display.Mled;

/// <summary>
/// An FDS MLED panel. Its lines come framed (FdsMledLine.GetEncapsuledLine), so SendPlain sends
/// them as they are.
/// </summary>
public class FdsMledDisplay : Communication
{
	public FdsMledDisplay(FdsMledDisplaySettings settings) : base(settings)
	{
	}
}
