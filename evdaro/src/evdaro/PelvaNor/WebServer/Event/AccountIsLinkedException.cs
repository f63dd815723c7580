/*
 * Exception with a message and a settable list of accounts, which stays null until something
 * assigns it.
 */
namespace evdaro.PelvaNor.WebServer.Event;

public class AccountIsLinkedException : Exception
{
  public List<AccountModel> Accounts { get; set; }

  public AccountIsLinkedException(string message) : base(message)
  {
  }
}
