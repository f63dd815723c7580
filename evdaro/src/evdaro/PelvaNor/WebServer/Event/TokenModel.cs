/*
 * Token response mapped from snake_case JSON keys: access and refresh tokens, token type and
 * expiry time.
 */
using System;
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class TokenModel
{
	[JsonPropertyName("access_token")]
  public string Token { get; set; }

	[JsonPropertyName("token_type")]
  public string TokenType { get; set; }

  [JsonPropertyName("refresh_token")]
  public string RefreshToken { get; set; }

  [JsonPropertyName("expiry")]
  public DateTimeOffset ExpiresAt { get; set; }
}
