/*
 * Base for view models behind a property editor: subclasses supply the designer, module design,
 * control manager and edited object, and the base turns these into choice lists such as database
 * columns, module names, page frame names and file storages. Property items sit in one reactive
 * value as named groups of items. The update and delete hooks do nothing unless overridden.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ReactiveProperty;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels.Base;

internal abstract class AbstractPropertyControlViewModel
{
    public ModuleWindowType ModuleWindowType { get; set; }

    /// <summary>
    /// Starts holding null; subclasses may replace it at construction through the protected init.
    /// </summary>
    public IReactiveProperty<List<KeyValuePair<string, List<PropertyItemBase>>>?> PropertyItems { get; protected init; }
        = new Reactive.Bindings.ReactiveProperty<List<KeyValuePair<string, List<PropertyItemBase>>>?>();

    public abstract DesignerViewModel Designer { get; }
    public abstract ModuleDesign Design { get; }
    public abstract MainControlManager MainControlManager { get; }
    public abstract object SourceObject { get; }

    public virtual string ModuleName => Design.Name;

    public virtual bool CanDelete => false;

    public virtual bool IsReadOnly => false;

    public virtual IEnumerable<string> DatabaseColumns => Designer.GetDbColumns(Design);

    /// <summary>
    /// System modules are left out, so they are never offered as choices.
    /// </summary>
    public virtual IEnumerable<string> Modules => Designer.GetModules()
        .Where(m => !SystemFieldNames.IsSystemModuleName(m.Name)).Select(module => module.Name);

    public virtual IEnumerable<string> PageFrames =>
        Designer.GetPageFrameDesigns().Raw().ToList().Select(pageFrame => pageFrame.Name);

    public virtual IEnumerable<string> FileStorages => Designer.GetFileStorages();

    public virtual void UpdateState()
    {
    }

    public virtual void UpdateProperty(string name)
    {
    }

    public virtual void Delete()
    {
    }

    protected T? GetPropertyItem<T>(string name) where T : PropertyItemBase
    {
        // Groups are searched in order and the first name match wins; the result is null when
        // nothing is set, no item matches, or the match is not a T.
        return PropertyItems.Value?
            .SelectMany(pair => pair.Value)
            .FirstOrDefault(item => item.PropertyInfo.Name == name) as T;
    }

    /// <summary>
    /// The factory runs once, right here, so later changes are not picked up.
    /// </summary>
    protected static ReactivePropertySlim<List<KeyValuePair<string, List<PropertyItemBase>>>> Shim(
        Func<List<KeyValuePair<string, List<PropertyItemBase>>>> propertyItemsFactory)
    {
        return new ReactivePropertySlim<List<KeyValuePair<string, List<PropertyItemBase>>>>(propertyItemsFactory());
    }
}
