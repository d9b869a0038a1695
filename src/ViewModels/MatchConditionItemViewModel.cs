/*
 * Edits one search condition row: a MultiMatchCondition whose first child is the condition being
 * edited, the field that condition searches, and a search control built for that field. The
 * constructor recovers the target variable from the existing child, then chains
 * SearchTargetVariable into FieldDesign and FieldDesign into UIElement. Picking another field
 * looks up its design, clears the old child and creates a new control whose data context points
 * back to this item. Deleting asks the owning MatchConditionsViewModel to drop the row.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Match.Internal;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Codeer.LowCode.Blazor.Utils;
using Reactive.Bindings;
using System.Reactive.Linq;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class MatchConditionItemViewModel
    {
        private readonly Codeer.LowCode.Blazor.Designer.ViewModels.Base.AbstractPropertyControlViewModel _parent;
        private readonly MatchConditionsViewModel _viewModel;
        private readonly MultiMatchCondition _condition;
        private readonly string _moduleName;

        public MultiMatchCondition BaseCondition => _condition;

        public MatchConditionBase Condition
        {
            get => _condition.Children.FirstOrDefault();
            // Replaces every child with the new value, so the wrapper keeps at most one condition;
            // null leaves it empty.
            set
            {
                _condition.Children.Clear();
                if (value != null)
                {
                    _condition.Children.Add(value);
                }
            }
        }

        public ReactiveCommand DeleteConditionCommand { get; } = new ReactiveCommand();

        public MatchConditionItemViewModel(Codeer.LowCode.Blazor.Designer.ViewModels.Base.AbstractPropertyControlViewModel parent, MatchConditionsViewModel viewModel, MultiMatchCondition condition, string moduleName)
        {
            _parent = parent;
            _viewModel = viewModel;
            _condition = condition;
            _moduleName = moduleName;
            var fc = condition.Children.FirstOrDefault();
            // The variable comes from the first child when it is a field condition, or from that
            // child's own first child when it is nested; with no child the name is empty.
            VariableName varName = new((fc as IFieldMatchCondition)?.SearchTargetVariable ?? string.Empty);
            if (fc is MultiMatchCondition multiMatchCondition)
            {
                varName = new((multiMatchCondition.Children.ElementAtOrDefault(0) as IFieldMatchCondition)?.SearchTargetVariable ?? string.Empty);
            }
            // Looked up here so the initial control can be built from the existing condition.
            var field = parent.Designer.FindField(moduleName, varName.FieldName.FullName);
            SearchTargetVariable = new ReactiveProperty<string>(varName.FieldName.FullName, ReactivePropertyMode.DistinctUntilChanged);
            SearchTargetVariable.BindUndo(viewModel);
            FieldDesign = SearchTargetVariable
                .Select(name => parent.Designer.FindField(_moduleName, name)).ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged)
                .BindUndo(viewModel);
            // Do clears the children on each later field change, so a condition built for the old
            // field is not kept. StartWith feeds the field found above in after that step, so the
            // first control keeps the existing child.
            UIElement = FieldDesign.Do(_ => { _condition.Children.Clear(); })
                .StartWith(new[] { field })
                .Select(fieldDesign => CreateDesignInstance(fieldDesign))
                .ToReactiveProperty();
            DeleteConditionCommand.Subscribe(DeleteSelf);
        }

        public IEnumerable<string> VariableCandidates => GetVariables();

        /// <summary>
        /// Lists the current-user module's search variables prefixed with "CurrentUser.", then the
        /// parent design's own. Missing settings or a missing module leave only the latter.
        /// </summary>
        private IEnumerable<string> GetVariables()
        {
            var appSettings = _parent.Designer.GetApplicationSettings();
            var m = _parent.Designer.DesignData.Modules.FirstOrDefault(e => e.Name == appSettings?.CurrentUserModuleDesignName);
            var list = m?.Fields.SelectMany(e => e.GetSearchVariables()).Select(e => "CurrentUser." + e).ToList();
            list ??= [];
            list.AddRange(_parent.Design.Fields.SelectMany(field => field.GetSearchVariables()));
            return list;
        }

        public IEnumerable<string> SearchTargetCandidates
        {
            get
            {
                var m = _parent.Designer.GetModule(_moduleName);
                // Returns null, not an empty list, when the module is missing.
                if (m == null) return null;
                return m.Fields
                    .Where(e => e.IsSearchTargetField())
                    .Select(field => field.Name);
            }
        }
        public ReactiveProperty<string> SearchTargetVariable { get; }
        public ReactiveProperty<FieldDesignBase> FieldDesign { get; }
        public ReactiveProperty<FrameworkElement> UIElement { get; }

        private FrameworkElement CreateDesignInstance(FieldDesignBase fieldDesign)
        {
            // A null field or an empty control type name yields no control. Otherwise the type is
            // created by its full name and must be a FrameworkElement with a parameterless
            // constructor.
            var controlTypeFullName = fieldDesign?.GetSearchControlTypeFullName();
            if (string.IsNullOrEmpty(controlTypeFullName))
            {
                return null;
            }
            var control = (FrameworkElement)Activator.CreateInstance(TypeFinder.GetType(controlTypeFullName));
            control.DataContext = new MatchConditionData(this);
            return control;
        }

        private void DeleteSelf()
        {
            // The row is removed before the undo manager processes; with no active manager only
            // the removal happens.
            _viewModel.DeleteCondition(this);
            DesignerApp.ActiveUndoManager?.Process();
        }
    }
}
