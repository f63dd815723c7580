/*
 * Holds the default, serializable templates for a screens displayboard, one per display mode, plus
 * the port settings. Each Base*Template override hands the typed template to the
 * DisplayboardSettings base, so code that works with any board can pick a template by mode. A
 * template names a layout and a list of properties. Each property sets one element property to a
 * value that may be a Scriban expression in {{ }}, a single-brace placeholder, or plain text. The
 * passing template has no layout of its own; it describes panels whose names keep an {Index} slot.
 */
using System;
using evdaro.Screens;
using PelvaNorExchange.Templates;
using System.Collections.ObjectModel;

namespace PelvaNorExchange.Displayboards.Screens
{
	[Serializable]
	public class ScreensDisplayboardSettings : DisplayboardSettings
	{
		/// <summary>
		/// Each override returns the typed property itself, so assigning a new ClearTemplate
		/// through its setter also changes what BaseClearTemplate returns.
		/// </summary>
		public override DisplayboardTemplate BaseClearTemplate => ClearTemplate;
		public override DisplayboardTemplate BaseTextTemplate => TextTemplate;
		public override DisplayboardTemplate BaseClockTemplate => ClockTemplate;
		public override DisplayboardTemplate BaseRuntimeTemplate => RuntimeTemplate;
		public override DisplayboardTemplate BaseCountdownTemplate => CountdownTemplate;
		public override DisplayboardTemplate BasePassingTemplate => PassingTemplate;

		public override DisplayboardTemplate BaseAnnouncementTemplate => AnnouncementTemplate;
		public override DisplayboardTemplate BaseScrollingPassingsTemplate => ScrollingPassingsTemplate;

		public override DisplayboardTemplate BaseLapCounterTemplate => LapCounterTemplate;

		/// <summary>
		/// The empty layout name and empty property list make clearing select no layout and set no
		/// element.
		/// </summary>
		public ScreensDisplayboardTemplate ClearTemplate { get; set; } = new ScreensDisplayboardTemplate() { LayoutName = "", Properties = new ObservableCollection<ScreensDisplayboardProperty>() };

		/// <summary>
		/// The escaped "\\n" becomes \n inside the Scriban string, so text lines "A" and "B" are
		/// joined into a single "A", newline, "B" text for the one element.
		/// </summary>
		public ScreensDisplayboardTemplate TextTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "FreetextLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("FreetextTextElement", "Text", "{{ TextLines | array.Join \"\\n\" }}")
			}
		};

		/// <summary>
		/// Only the layout is selected; no element properties are set.
		/// </summary>
		public ScreensDisplayboardTemplate ClockTemplate { get; set; } = new ScreensDisplayboardTemplate() { LayoutName = "ClockLayout", Properties = new ObservableCollection<ScreensDisplayboardProperty>() };

		/// <summary>
		/// Values in {{ }} are Scriban expressions. FormatPelvaNor gets a format string such as
		/// "hh:mm:ss".
		/// </summary>
		public ScreensDisplayboardTemplate RuntimeTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "RuntimeLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("RuntimeTextElement", "StartWithTime:Animate", "{{ Runtime | FormatPelvaNor \"hh:mm:ss\" }}"),
				new ScreensDisplayboardProperty("CaptionTextElement", "Text", "Runtime")
			}
		};

		/// <summary>
		/// The countdown element gets its value through the "StartBackwards" property rather than
		/// "Text". The caption value has no braces, so it stays the literal word.
		/// </summary>
		public ScreensDisplayboardTemplate CountdownTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "CountdownLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("CountdownTextElement", "StartBackwards", "{{ Countdown | FormatPelvaNor \"hh:mm:ss\" }}"),
				new ScreensDisplayboardProperty("CaptionTextElement", "Text", "Countdown")
			}
		};

		/// <summary>
		/// Single-brace fields use the pelvanor placeholder syntax, not Scriban, so both
		/// syntaxes must keep working in Value.
		/// </summary>
		public ScreensDisplayboardTemplate PassingTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "PassingLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("RuntimeTextElement","Text","{RuntimeDisplayboard}"),
				new ScreensDisplayboardProperty("NameTextElement", "Text", "{LastName}"),
				new ScreensDisplayboardProperty("BibTextElement", "Text", "{Bib}"),
				new ScreensDisplayboardProperty("NationTextElement", "Text", "{Nation.Alpha2}"),
				new ScreensDisplayboardProperty("RankTextElement", "Text", "{RR12Rank}"),
			}
		};

		/// <summary>
		/// Uses the "RunningtimeLayout" layout and mixes one Scriban expression with single-brace
		/// placeholders in the same property list.
		/// </summary>
		public ScreensDisplayboardTemplate AnnouncementTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "RunningtimeLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("RuntimeTextElement","Text","{{ RunningTime | FormatPelvaNor \"HH:Mm:ss.k\" }}"),
				new ScreensDisplayboardProperty("NameTextElement", "Text", "{LastName}"),
				new ScreensDisplayboardProperty("BibTextElement", "Text", "{Bib}"),
				new ScreensDisplayboardProperty("NationTextElement", "Text", "{Nation.Alpha2}"),
			}
		};

		/// <summary>
		/// Only the runtime element on the layout is set here; the elements for each passing are in
		/// the separate passing template.
		/// </summary>
		public ScreensDisplayboardTemplate ScrollingPassingsTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "ScrollingPassingsLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("RuntimeTextElement", "StartedAt:Animate", "{{ Runtime | FormatPelvaNor \"hh:mm:ss\" }}")
			}
		};

		/// <summary>
		/// Panel and element names keep a {Index} format slot, unlike the layout templates, which name
		/// single elements.
		/// </summary>
		public ScreensDisplayboardPassingTemplate ScrollingPassingsPassingTemplate { get; set; } = new ScreensDisplayboardPassingTemplate()
		{
			PanelName = "Passing{Index}Panel",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("Rank{Index}TextElement", "Text", "{{ Passing.RankDisplayboard }}"),
				new ScreensDisplayboardProperty("Name{Index}TextElement", "Text", "{{  Passing.Name }}"),
				new ScreensDisplayboardProperty("Nation{Index}TextElement", "Text", "{{ Passing.Nation }}"),
				new ScreensDisplayboardProperty("Runtime{Index}TextElement", "Text", "{{  Passing.RuntimeDisplayboard }}")
			}
		};

		/// <summary>
		/// The extra space in "{{  TotalLaps }}" is whitespace inside the Scriban block and does
		/// not change the result.
		/// </summary>
		public ScreensDisplayboardTemplate LapCounterTemplate { get; set; } = new ScreensDisplayboardTemplate()
		{
			LayoutName = "LapCounterLayout",
			Properties = new ObservableCollection<ScreensDisplayboardProperty>()
			{
				new ScreensDisplayboardProperty("LapsTextElement", "Text", "{{ Laps }}"),
				new ScreensDisplayboardProperty("TotalLapsElement", "Text", "{{  TotalLaps }}")
			}
		};

		/// <summary>
		/// Starts as a new instance, so Port is not null after construction unless it is set to
		/// null later.
		/// </summary>
		public ScreensPortSettings Port { get; set; } = new ScreensPortSettings();
	}
}
