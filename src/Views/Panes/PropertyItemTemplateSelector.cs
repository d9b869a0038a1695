/*
 * Picks the template for a property item by mapping its type to a resource key and looking that
 * key up from the container.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// プロパティ項目の種類に合うテンプレート (PropertyItemTemplates.xamlのキー) を選ぶ
    /// </summary>
    internal class PropertyItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            // Arms are tested in order, so a specific item type must appear before the
            // PropertyItemBase arms or it never matches. Any other property item with a public
            // property named Candidates gets the combo template, and the rest get the text
            // template. Objects that are neither a property item nor MatchConditionsViewModelSlim
            // get no template.
            var key = item switch
            {
                BooleanPropertyItem => "Check",
                NullableBooleanPropertyItem => "NullableCheck",
                MultilineStringPropertyItem => "MultilineText",
                NullableColorPropertyItem => "Color",
                BorderStylePropertyItem => "BorderStyle",
                NestedPropertyItem => "Nested",
                StaticPropertyItem => "Static",
                SortOrderPropertyItem => "SortOrder",
                NullableEnumPropertyItem or InternalFieldTypePropertyItem => "Choice",
                FieldListPropertyItem or VariableListPropertyItem => "CandidateList",
                StringListPropertyItem => "StringList",
                MultiSortConditionsPropertyItem => "SortConditions",
                SearchConditionsPropertyItem => "SearchConditions",
                ModuleMatchConditionPropertyItem => "ModuleMatchCondition",
                MatchConditionsViewModelSlim => "Conditions",
                PropertyItemBase when item.GetType().GetProperty("Candidates") != null => "Combo",
                PropertyItemBase => "Text",
                _ => null,
            };
            // FindResource searches the container, its ancestors and application resources, and
            // throws if the key is missing. The cast assumes the container is a FrameworkElement.
            return key == null ? null : ((FrameworkElement)container).FindResource(key) as DataTemplate;
        }
    }
}
