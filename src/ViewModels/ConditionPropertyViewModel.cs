/*
 * Builds the property editor for one condition-typed property of a design object. The constructor
 * resolves the shared MainControlManager from the app's service provider and takes the designer
 * view model from it. It then picks a property item from the property's runtime type:
 * SearchCondition and ModuleMatchCondition each yield a single-item group. Any other type leaves
 * the group list empty.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.Properties;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class ConditionPropertyViewModel : AbstractPropertyControlViewModel
    {
        public ConditionPropertyViewModel(object design, IPropertyInfo propertyInfo) :
            this(design, propertyInfo, null)
        { }

        /// <summary>
        /// moduleName is only passed on to ModuleMatchConditionPropertyItem; the two-argument
        /// constructor supplies null.
        /// </summary>
        public ConditionPropertyViewModel(object design, IPropertyInfo propertyInfo, string? moduleName)
        {
            _design = design;
            _propertyInfo = propertyInfo;
            // GetRequiredService throws if MainControlManager is not registered, so
            // DesignerApp.ServiceProvider must be built before this view model is created.
            MainControlManager mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            MainControlManager = mainControlManager;
            Designer = mainControlManager.Vm;
            // Design is only replaced when the object is a ModuleDesign; otherwise the empty
            // ModuleDesign from the property initializer stays.
            if (design is ModuleDesign moduleDesign)
            {
                Design = moduleDesign;
            }

            ModuleWindowType = ModuleWindowType.OverallSettings;

            var multiGenreProperties = new List<KeyValuePair<string, List<PropertyItemBase>>>();

            // A property type can match at most one of these checks, so the list ends up with zero
            // or one group.
            if (propertyInfo.PropertyType == typeof(SearchCondition))
            {
                List<PropertyItemBase> searchConditionItems=new List<PropertyItemBase>()
                { new SearchConditionsPropertyItem(this, design, propertyInfo) };
                multiGenreProperties.Add(KeyValuePair.Create(Resources.AppConfig_AppAccess,searchConditionItems));
            }

            if (propertyInfo.PropertyType == typeof(ModuleMatchCondition))
            {
                List<PropertyItemBase> moduleMatchConditionItems = new List<PropertyItemBase>()
                { new ModuleMatchConditionPropertyItem(this, design, propertyInfo, moduleName)};
                multiGenreProperties.Add(KeyValuePair.Create(Resources.AppConfig_AppAccess, moduleMatchConditionItems));
            }

            PropertyItems.Value = multiGenreProperties;
        }

        public override ModuleDesign Design { get; } = new();

        private readonly object _design;

        private readonly IPropertyInfo _propertyInfo;
        public override DesignerViewModel Designer { get; }
        public override MainControlManager MainControlManager { get; }
        /// <summary>
        /// Returns the object exactly as passed in, even when Design fell back to the empty
        /// default.
        /// </summary>
        public override object SourceObject { get => _design; }

        public string PropertyName { get => _propertyInfo.Name; }
    }
}
