/*
 * Serializable template data for screens displayboards. A base class holds the element property
 * list; one subclass adds a layout name and the other a panel name. Each property names an element
 * and one of its properties and holds a ScribanScript. The parser subclass rewrites single-brace
 * placeholders for screens. An Rgb key becomes a colour start code. Otherwise attributes set a
 * width, an alignment, a colour or a format, and are applied before the base processing.
 */
using System;
using System.Collections.ObjectModel;
using evdaro.Communication.Display.Mled;
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Screens;
using PelvaNorExchange.Templates;
using evdaro.Wpf.Extensions;

namespace PelvaNorExchange.Displayboards.Screens
{
	[Serializable]
	public class ScreensDisplayboardBaseTemplate : DisplayboardTemplate
	{
		public ObservableCollection<ScreensDisplayboardProperty> Properties { get; set; }
	}

	[Serializable]
	public class ScreensDisplayboardTemplate : ScreensDisplayboardBaseTemplate
	{
		public string LayoutName { get; set; }
	}

	[Serializable]
	public class ScreensDisplayboardPassingTemplate : ScreensDisplayboardBaseTemplate
	{
		public string PanelName { get; set; }
	}

	[Serializable]
	public class ScreensDisplayboardProperty : DisplayboardTemplate
	{
		public string ElementName { get; set; }
		public string PropertyName { get; set; }
		public ScribanScript Value { get; set; } = new();

		/// <summary>
		/// Not written by serialization, so it is null after deserializing. None of the
		/// constructors here set it.
		/// </summary>
		[NonSerialized]
		internal ScreensDisplayboard? _displayboard;

		public ScreensDisplayboardProperty()
		{
		}

		/// <summary>
		/// Stores the text without compiling it; the default templates in the settings are built
		/// this way.
		/// </summary>
		public ScreensDisplayboardProperty(string elementName, string propertyName, string value)
		{
			this.ElementName = elementName;
			this.PropertyName = propertyName;
			this.Value.ScriptText = value;
		}

		/// <summary>
		/// Compiles the value against the given displayboard instead of only storing the text.
		/// </summary>
		public ScreensDisplayboardProperty(ScreensDisplayboard displayboard, string elementName, string propertyName, string value)
		{
			this.ElementName = elementName;
			this.PropertyName = propertyName;
			this.Value.CompileScript(value, displayboard);
		}
	}

	public class ScreensDisplayboardTemplateParser : PelvaNorTemplateParser
	{
		protected override string? ProcessMatch(PelvaNorTemplateMatch pelvaNorPlaceholderMatch)
		{
			// The key comes lower-cased, so it is compared ignoring case.
			if (pelvaNorPlaceholderMatch.PlaceholderKey.Equals("Rgb", StringComparison.OrdinalIgnoreCase))
			{
				// The first attribute must name an MledColor, ignoring case. Then the placeholder
				// becomes only that colour's start code; otherwise handling falls through to the
				// code below.
				if (pelvaNorPlaceholderMatch.PlaceholderAttributes.Length >= 1)
				{
					try
					{
						if (Enum.TryParse(pelvaNorPlaceholderMatch.PlaceholderAttributes[0], true, out MledColor mledColor))
						{
							return FdsMledLine.StartColor(mledColor);
						}
					}
					catch (Exception)
					{
					}
				}
			}

			// With no value, the attributes are ignored and the base handles the match as it is.
			if (pelvaNorPlaceholderMatch.PlaceholderValue == null)
			{
				return base.ProcessMatch(pelvaNorPlaceholderMatch);
			}

			int? characters = null;
			TextAlignment textAlignment = TextAlignment.Left;
			MledColor? mledColor2 = null;
			string? format = null;

			// Attributes apply in order and later ones win. For example, "Trim" then "CTrim" gives
			// center alignment, and of two format strings the last is used.
			foreach (var attribute in pelvaNorPlaceholderMatch.PlaceholderAttributes)
			{
				switch (attribute)
				{
					case "LTrim":
						textAlignment = TextAlignment.Left;
						break;

					case "RTrim":
					case "Trim":
						textAlignment = TextAlignment.Right;
						break;

					case "CTrim":
						textAlignment = TextAlignment.Center;
						break;

					default:
						{
							if (int.TryParse(attribute, out int characterNum))
							{
								characters = characterNum;
							}
							else if (Enum.TryParse<MledColor>(attribute, true, out var mledColor))
							{
								mledColor2 = mledColor;
							}
							else
							{
								format = attribute;
							}

							break;
						}
				}
			}

			// A failing format string is swallowed and leaves the value unchanged. A Clock or time
			// span then still gets the default formatting below, because only a successful format
			// turns it into a string.
			try
			{
				if (format != null)
				{
					if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock clock)
					{
						pelvaNorPlaceholderMatch.PlaceholderValue = clock.Value.ToString(format);
					}
					else if (pelvaNorPlaceholderMatch.PlaceholderValue is ITimeSpan timeSpan)
					{
						pelvaNorPlaceholderMatch.PlaceholderValue = timeSpan.Value.ToString(format);
					}
				}
			}
			catch (Exception)
			{
			}

			if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock clock2)
			{
				// The colon blinks with the seconds. A clock at 14:05:06 shows "14:05", and at
				// 14:05:07 it shows "14 05".
				pelvaNorPlaceholderMatch.PlaceholderValue = clock2.Value.ToString(clock2.Value.Second % 2 == 0 ? "HH:mm" : "HH mm");
			}
			else if (pelvaNorPlaceholderMatch.PlaceholderValue is ITimeSpan timeSpan2)
			{
				pelvaNorPlaceholderMatch.PlaceholderValue = timeSpan2.Value.ToRuntimeString(Precision.Hundreds);
			}

			if (characters.HasValue)
			{
				// Alignment stays Left unless a trim attribute changed it.
				pelvaNorPlaceholderMatch.PlaceholderValue = pelvaNorPlaceholderMatch.PlaceholderValue.ToString().TrimPad(characters.Value, textAlignment);
			}

			if (mledColor2.HasValue)
			{
				// The colour code is put in front after the width is applied, so it does not count
				// toward the character width.
				pelvaNorPlaceholderMatch.PlaceholderValue = FdsMledLine.StartColor(mledColor2.Value) + $"{pelvaNorPlaceholderMatch.PlaceholderValue}";
			}

			return base.ProcessMatch(pelvaNorPlaceholderMatch);
		}
	}
}
