/*
 * Builds the property pane entries for a module's page frame. It merges the properties of the
 * ModulePageDesign, its ListPageDesign and its DetailPageDesign into one grouped list held in
 * PropertyItems. The list page's ListFieldDesign appears as a nested item headed by a field-type
 * selector, and that selector's Effect rebuilds the whole list.
 */
using System.Collections.Generic;
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class PageFramePropertyViewModel : Base.AbstractPropertyControlViewModel
{
    public ModulePageDesign ModulePageDesign { get; }
    /// <summary>
    /// A fresh empty ModuleDesign; this view model edits ModulePageDesign instead, which
    /// SourceObject returns.
    /// </summary>
    public override ModuleDesign Design { get; } = new();

    public PageFramePropertyViewModel(ModulePageDesign design)
    {
        ModulePageDesign = design;
        this.MainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
        this.Designer = MainControlManager.Vm;
        this.ModuleWindowType = ModuleWindowType.PageFrame;

        // Built last, because GetProperties passes this view model to PropertyMapper and that must
        // happen after MainControlManager, Designer and ModuleWindowType are set.
        PropertyItems = new ReactiveProperty<List<KeyValuePair<string, List<PropertyItemBase>>>>(GetProperties());
    }

    public override DesignerViewModel Designer { get; }
    public override MainControlManager MainControlManager { get; }
    public override string ModuleName => ModulePageDesign.Module;
    public override object SourceObject => ModulePageDesign;

    private List<KeyValuePair<string, List<PropertyItemBase>>> GetProperties()
    {
        var list = PropertyMapper.GeneratePropertiesUnsafe(this, ModulePageDesign.ListPageDesign, DesignerScope.PageFrame);
        var listField = PropertyMapper.GeneratePropertiesUnsafe(
            this, ModulePageDesign.ListPageDesign.ListFieldDesign, DesignerScope.PageFrame);
        // Assumes both generated lists have at least one group. The selector goes first in the
        // ListFieldDesign's first group, and the nested item goes last in the list page's first
        // group.
        listField[0].Value.Insert(0, new InternalFieldTypePropertyItem(
            this, ModulePageDesign.ListPageDesign, ModulePageDesign.ListPageDesign.GetType().GetProperty(nameof(ModulePageDesign.ListPageDesign.ListFieldDesign))!.AsPropertyInfo(), DesignerScope.PageFrame)
            { Effect = _ => UpdateProperties() });
        list[0].Value.Add(new NestedPropertyItem(typeof(ListPageDesign).GetProperty(nameof(ModulePageDesign.ListPageDesign.ListFieldDesign))!.AsPropertyInfo(), listField));
        // Resulting order: ModulePageDesign groups, then list page groups, then detail page
        // groups.
        var results = PropertyMapper.GeneratePropertiesUnsafe(this, ModulePageDesign, DesignerScope.PageFrame);
        results.AddRange(list);
        results.AddRange(PropertyMapper.GeneratePropertiesUnsafe(
            this, ModulePageDesign.DetailPageDesign, DesignerScope.PageFrame));
        return results;
    }

    private void UpdateProperties()
    {
        // Replaces the whole value so the nested ListFieldDesign items are generated again from
        // the current object.
        PropertyItems.Value = GetProperties();
    }
}
