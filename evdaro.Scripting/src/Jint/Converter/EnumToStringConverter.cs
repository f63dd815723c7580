/*
 * Lets Jint give any .NET enum value to scripts as a JavaScript string made from its ToString
 * text; for other values it returns false with a null result, so Jint converts them another way.
 */
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;
using System;
using System.Diagnostics.CodeAnalysis;

namespace evdaro.Scripting.Jint.Converter
{
    public class EnumToStringConverter : IObjectConverter
    {
        public bool TryConvert(Engine engine, object value, [NotNullWhen(true)] out JsValue? result)
        {
            if (value is Enum enumValue)
            {
                result = new JsString(value.ToString());
                return true;
            }

            result = JsValue.Null;
            return false;
        }
    }
}
