/*
 * List name split at its first pipe into group and name, e.g. "Results|Overall" gives group
 * "Results" and name "Overall".
 */
using evdaro.Extensions;

namespace evdaro.PelvaNor.WebServer.Event;

public class ListModel
{
	public string Group { get; set; }

	public string Name { get; set; }

	public string ApiName { get => this.Group + "|" + this.Name; }

	public ListModel(string groupAndName)
	{
		var posPipe = groupAndName.IndexOf("|");

		// Without a pipe Group stays null, so ApiName starts with "|" while ToString leaves it
		// out.
		if (posPipe < 0)
		{
			this.Name = groupAndName;
			return;
		}

		this.Group = groupAndName.Substring(0, posPipe);
		this.Name = groupAndName.Substring(posPipe + 1);
	}

	public override string ToString()
	{
		return (this.Group.IsNotNullOrEmpty() ? this.Group + "|" : "") + this.Name;
	}
}
