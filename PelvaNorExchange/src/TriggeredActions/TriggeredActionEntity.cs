/*
 * Groups ordered triggers with the actions they start. The entity also keeps an in-memory log of
 * ActionModel entries produced when the actions run. DisplayInfo summarizes the triggers and the
 * actions in one line.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace PelvaNorExchange.TriggeredActions
{
    public class TriggeredActionEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Collects the filter text from every trigger into the caller's list, in trigger order.
        /// </summary>
        internal void AddFilterExpressions(List<string> filterExpressions)
        {
            foreach(var t in Triggers)
            {
                t.AddFilterExpression(filterExpressions);
            }
        }

        public string DisplayInfo
        {
            get
            {
                // With triggers A and B and action C the result is "A, B -> C"; with no triggers
                // and no actions it is " -> ".
                List<string> triggersInfo = new List<string>();
                foreach (var t in Triggers)
                {
                    triggersInfo.Add(t.DisplayInfo);
                }
                string displayInfo = string.Join(", ", triggersInfo);

                // The same list is reused for the action texts once the trigger part has been
                // joined.
                triggersInfo.Clear();
                foreach (var a in Actions)
                {
                    triggersInfo.Add(a.DisplayInfo);
                }
                displayInfo += " -> " + string.Join(", ", triggersInfo);

                return displayInfo;
            }
        }

        public virtual ObservableCollection<TriggerEntity> Triggers { get; set; } = new ObservableCollection<TriggerEntity>();
        public virtual ObservableCollection<ActionEntity> Actions { get; set; } = new ObservableCollection<ActionEntity>();

        /// <summary>
        /// Not stored, and it holds the ActionModel entries shown for this entity.
        /// </summary>
        [NotMapped]
        public ObservableCollection<ActionModel> Log { get; set; } = new ObservableCollection<ActionModel>();

        /// <summary>
        /// Defaults to true for every new entity.
        /// </summary>
        public bool SuppressDuplicateBibs { get; set; } = true;
    }
}
