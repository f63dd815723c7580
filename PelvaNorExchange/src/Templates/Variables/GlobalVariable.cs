/*
 * Holds a serializable key and value pair that prints as "Key: Value".
 */
using System;

namespace PelvaNorExchange.Templates.Variables
{
    [Serializable]
    public class GlobalVariable
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return $"{Key}: {Value}";
        }
    }
}
