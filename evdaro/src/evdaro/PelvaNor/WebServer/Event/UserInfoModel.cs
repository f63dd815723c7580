/*
 * User details read from JSON: customer number, user name and picture, each mapped from a
 * differently spelled key.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class UserInfoModel
{
	[JsonPropertyName("CustNo")]
  public int CustomerNumber { get; set; }

  [JsonPropertyName("UserName")]
  public string Username { get; set; }

  [JsonPropertyName("Userpicture")]
  public string UserPicture { get; set; }
}
