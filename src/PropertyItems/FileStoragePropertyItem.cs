/*
 * Lets a designer property that holds a file storage name be edited, with undo tracking, by
 * binding it to the source object through PropertyBinder. The parent view model's FileStorages
 * list supplies the choices.
 */
using System.Collections.Generic;
using System.Linq;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class FileStoragePropertyItem : PropertyItemBase<string>
    {
        public FileStoragePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }
        /// <summary>
        /// Falls back to an empty sequence when the parent has no storage list, so consumers need
        /// no null check.
        /// </summary>
        public IEnumerable<string> Candidates => Parent.FileStorages ?? Enumerable.Empty<string>();
    }
}
