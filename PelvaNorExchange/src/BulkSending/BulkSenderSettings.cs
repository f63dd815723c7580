/*
 * Settings type with no members, marked serializable and given an expandable type converter.
 */
using System;
using System.ComponentModel;
using evdaro.Settings;

namespace PelvaNorExchange.BulkSending;

[Serializable, TypeConverter(typeof(ExpandableObjectConverter<BulkSenderSettings>))]
public class BulkSenderSettings;
