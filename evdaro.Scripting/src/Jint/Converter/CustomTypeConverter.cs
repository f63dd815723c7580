/*
 * Converts values passed from scripts into the .NET parameter types Jint asks for. It handles
 * DateTimeOffset, Time, enums and Guid, including their nullable forms, with the evdaro extension
 * helpers, and passes every other type to Jint's default converter. TryConvert claims exactly the
 * same types and sends them through Convert. For these types it reports success whenever Convert
 * returns, and any exception from Convert propagates instead of turning into false.
 */
using evdaro.Competition;
using evdaro.Extensions;
using Jint;
using Jint.Runtime.Interop;
using System.Diagnostics.CodeAnalysis;

namespace evdaro.Scripting.Jint.Converter
{
    public class CustomTypeConverter : DefaultTypeConverter
    {
        public CustomTypeConverter(Engine engine) : base(engine)
        {
        }

        public override object Convert(object value, Type type, IFormatProvider formatProvider)
        {
            if (type == typeof(DateTimeOffset) || type == typeof(DateTimeOffset?))
                return value.ToDateTimeOffset();

            if (type == typeof(Time))
                return value.ToTime();

            if (type.IsEnum)
                return value.GetEnum(type);

            // The value's text must be in a format the Guid string constructor accepts, or a
            // FormatException is thrown.
            if(type == typeof(Guid) || type == typeof(Guid?))
                return new Guid(value.ToString());

            return base.Convert(value, type, formatProvider);
        }

        public override bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted)
        {
            if (type == typeof(DateTimeOffset?)
                || type == typeof(DateTimeOffset)
                || type == typeof(Time) 
                || type == typeof(Guid?) 
                || type == typeof(Guid) ||
                type.IsEnum)
            {
                converted = Convert(value, type, formatProvider);
                return true;
            }

            return base.TryConvert(value, type, formatProvider, out converted);
        }
    }
}
