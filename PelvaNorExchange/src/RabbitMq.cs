namespace PelvaNorExchange
{
    /// <summary>
    /// The message queue connection App creates; nothing in the program sends or receives through it.
    /// </summary>
    internal class RabbitMq
    {
    }
}
