/*
 * Two empty subclasses that tell new participant records from updates by type alone.
 */
namespace PelvaNorExchange.TriggeredActions;

public class NewParticipant : Participant;
public class UpdateParticipant : Participant;
