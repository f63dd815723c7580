/*
 * Action entity that carries script text and shows an empty summary.
 */
using System.Runtime;

namespace PelvaNorExchange.TriggeredActions;

public class ScriptActionEntity : ActionEntity
{
    public string Script { get; set; }
    public override string DisplayInfo => "";
}
