using System.Collections.Generic;
using System.Windows.Media;
using Syncfusion.Windows.Edit;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Intellisense template object for the <see cref="EditControl"/> with Text, optional Icon and nested items.
    /// </summary>
    public class SyntaxEditorIntelliSenseItem : IIntellisenseItem {
        /// <inheritdoc />
        public string Text { get; set; }

        /// <summary>
        /// Define an Icon for this intellisense item. Use a FontIcon, Image or other <see cref="ImageSource"/>.
        /// </summary>
        public ImageSource Icon { get; set; }

        /// <summary>
        /// Children to this intellisense item.
        /// </summary>
        public IEnumerable<IIntellisenseItem> NestedItems { get; set; }
    }
}
