/*
 * Base for script global models; Variables starts as an empty ExpandoObject, so members can be
 * added to it at run time.
 */
using System.Dynamic;

namespace evdaro.Scripting.Jint
{
  public abstract class GlobalModel
  {
    public dynamic Variables { get; set; }

    protected GlobalModel()
    {
      Variables = new ExpandoObject();
    }
  }
}
