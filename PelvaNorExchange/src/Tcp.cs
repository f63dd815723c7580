namespace PelvaNorExchange
{
    /// <summary>
    /// The TCP server App declares; nothing in the program starts or uses it.
    /// </summary>
    internal class Tcp
    {
    }
}
