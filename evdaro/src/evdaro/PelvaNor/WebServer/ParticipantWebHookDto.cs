/*
 * Participant webhook payload whose fields and competitor lookups all come from the WebHookDto
 * base.
 */
namespace evdaro.PelvaNor.WebServer;

public class ParticipantWebHookDto : WebHookDto
{
}
