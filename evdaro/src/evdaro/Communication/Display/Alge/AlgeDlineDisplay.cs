namespace evdaro.Communication.Display.Alge;

/// <summary>
/// An ALGE GAZ / D-line board.
/// </summary>
public class AlgeDlineDisplay : Communication
{
	public AlgeDlineDisplay(AlgeDlineDisplaySettings settings) : base(settings)
	{
	}

	/// <summary>
	/// The message is one or more lines, each already ended with Settings.LineEnd
	/// (AlgeGazDlineLine.Line + LineEnd), so it goes out after LineBegin with no further line end.
	/// </summary>
	public new void SendEncapsulated(string message)
	{
		this.SendPlain(System.Text.Encoding.Latin1.GetString(this.Settings.LineBegin.ToArray()) + message);
	}
}
