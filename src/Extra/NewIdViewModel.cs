/*
 * Presents a NewId's setting as a selectable index, starting at 1 when IsMethodReturn is true and
 * 0 otherwise, with a handler that writes each chosen index back onto the same NewId.
 */
using Codeer.LowCode.Blazor.Designer.ReactiveProperty;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Extra
{
    internal class NewIdViewModel
    {
        public NewIdViewModel(NewId newId) =>
            SelectedIndex = ReactivePropertyHelper.Create(newId.IsMethodReturn == true ? 1 : 0, (value) =>
            {
                if (value == 0)
                {
                    newId.IsMethodReturn = false;
                    newId.ParameterName = string.Empty;
                    return;
                }
                if (value == 1)
                {
                    newId.IsMethodReturn = true;
                    newId.ParameterName = string.Empty;
                    return;
                }
                // Index 2 only clears IsMethodReturn and keeps ParameterName, whereas 0 and 1
                // reset it to empty; any other index changes nothing.
                if (value == 2)
                {
                    newId.IsMethodReturn = false;
                }
            });

        public ReactiveProperty<int> SelectedIndex { get; set; }
    }
}
