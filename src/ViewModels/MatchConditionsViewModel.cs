/*
 * Edits a MultiMatchCondition's child conditions and its And/Or mode in the designer. Each model
 * child gets an item view model in Conditions. Adding or deleting changes both Conditions and the
 * model's Children, then records an undo step.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Collections.ObjectModel;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class MatchConditionsViewModel : PropertyItemBase
    {
        private readonly MultiMatchCondition _condition;

        public ObservableCollection<MatchConditionItemViewModel> Conditions { get; } = [];

        public ReactiveCommand AddConditionCommand { get; } = new ReactiveCommand();

        public MatchConditionsViewModel(Codeer.LowCode.Blazor.Designer.ViewModels.Base.AbstractPropertyControlViewModel parent, MultiMatchCondition condition, string moduleName)
            : base(parent, typeof(PropertyItemBase).GetProperty(nameof(PropertyItemBase.Name)).AsPropertyInfo())
        {
            _condition = condition;
            // IsOrMatch is shown as a string: true becomes "Or" and false becomes "And"; any
            // string other than "Or" writes back false.
            MatchType = PropertyBinder.Bind(this, condition, a => a.IsOrMatch).ToReactiveProperty(b => b ? "Or" : "And", s => s == "Or")
                .BindUndo(this);
            AddConditionCommand.Subscribe(() =>
            {
                var c = new MultiMatchCondition();
                _condition.Children.Add(c);
                Conditions.Add(new MatchConditionItemViewModel(parent, this, c, moduleName));
                ProcessUndo();
            });
            foreach (var e in condition.Children)
            {
                // Every existing child must be a MultiMatchCondition, or this cast throws
                // InvalidCastException.
                Conditions.Add(new MatchConditionItemViewModel(parent, this, (MultiMatchCondition)e, moduleName));
            }
        }

        public IEnumerable<string> MatchTypeCandidates => ["And", "Or"];
        public ReactiveProperty<string> MatchType { get; }

        internal void DeleteCondition(MatchConditionItemViewModel matchConditionItemViewModel)
        {
            Conditions.Remove(matchConditionItemViewModel);
            // Removal depends on BaseCondition being the same instance held in Children, so the
            // view list and the model stay in step.
            _condition.Children.Remove(matchConditionItemViewModel.BaseCondition);
            ProcessUndo();
        }

        private void ProcessUndo()
        {
            // When no undo manager is active, no undo step is recorded.
            DesignerApp.ActiveUndoManager?.Process(this.CreateContext());
        }
    }
}
