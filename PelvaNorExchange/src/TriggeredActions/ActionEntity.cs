/*
 * Base type for one step of a triggered action. Subclasses supply DisplayInfo, while Order and
 * TriggeredAction place the step within its owning entity.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PelvaNorExchange.TriggeredActions
{
    public abstract class ActionEntity
    {
        public int Id { get; set; }

        public virtual TriggeredActionEntity? TriggeredAction { get; set; }

        public string? Name { get; set; }

        public abstract string DisplayInfo { get; }

        public int Order { get; set; }

        /// <summary>
        /// Kept only in memory and not stored; when true, ActionModel.Execute skips the print call
        /// or the script for this step.
        /// </summary>
        [NotMapped]
        public bool IsDisabled { get; set; }

        protected ActionEntity()
        {

        }

    }

}
