/*
 * Triggers decide whether a triggered action applies to an entry. The base class holds an optional
 * contest id and filter expression, and each subclass builds its own display text.
 * ActionModel.Execute reads ContestId and FilterExpression, and AddFilterExpression gathers the
 * filter text from each trigger.
 */
using Newtonsoft.Json;
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PelvaNorExchange.TriggeredActions
{
    public abstract class TriggerEntity : NotifyPropertyChanged
    {
        public int Id { get; set; }

        /// <summary>
        /// Starts with a fresh owner entity, which is replaced when the trigger is attached
        /// elsewhere.
        /// </summary>
        public virtual TriggeredActionEntity TriggeredAction { get; set; } = new TriggeredActionEntity();

        public abstract string DisplayInfo { get; }

        private int? contestId;

        /// <summary>
        /// Null or a value of 0 or below means any contest, as ActionModel.Execute checks.
        /// </summary>
        public int? ContestId
        {
            get
            {
                return contestId;
            }
            set
            {
                contestId = value;
                // The subclasses' DisplayInfo may use ContestId, so its binding is refreshed too.
                OnPropertyChanged(nameof(ContestId));
                OnPropertyChanged(nameof(DisplayInfo));
            }

        }

        private string? filterExpression;
        public string? FilterExpression
        {
            get
            {
                return filterExpression;
            }
            set
            {
                filterExpression = value;
                OnPropertyChanged(nameof(FilterExpression));
                OnPropertyChanged(nameof(DisplayInfo));
            }
        }

        public string? Name { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Triggers without a filter add nothing to the list.
        /// </summary>
        internal void AddFilterExpression(List<string> filterExpressions)
        {
            if(FilterExpression.IsNotNullOrEmpty())
            {
                filterExpressions.Add(FilterExpression!);
            }
        }
    }

    public class NewCompetitorTriggerEntity : TriggerEntity
    {
        /// <summary>
        /// With ContestId 7 the text ends in ", Contest Id = 7"; with null, that suffix is left
        /// out.
        /// </summary>
        public override string DisplayInfo => $"Zawodnik wymaga aktualizacji w PelvaNor" + (ContestId.HasValue ? $", Contest Id = {ContestId}" : "");
    }

    public class NewRawDataTriggerEntity : TriggerEntity
    {
        /// <summary>
        /// The text is fixed and ignores both ContestId and FilterExpression.
        /// </summary>
        public override string DisplayInfo => "Nowy pomiar czasu";
    }
}
