/*
 * Generic result holding a success flag and entries; Entries stays null until set.
 */
using System.Collections.Generic;

namespace evdaro.PelvaNor.WebServer.Event;

public class ListResponse<T>
{
  public bool IsSuccess { get; set; }
  public List<T> Entries { get; set; }
}
