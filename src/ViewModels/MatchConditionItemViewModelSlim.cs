/*
 * One row of the match-condition dialog: the target field name and the condition set for it, shown
 * to the view through its own members and to shared match logic through the explicit
 * IMatchConditionData members. Choosing another field drops the condition, and the candidate lists
 * are computed from the parent's designer and design on every read. Removal is left to whoever
 * sets OnRemove.
 */
using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// 一致条件ダイアログの条件項目
    /// </summary>
    internal class MatchConditionItemViewModelSlim : IMatchConditionData
    {
        private readonly AbstractPropertyControlViewModel _parent;
        private readonly string _moduleName;

        /// <summary>
        /// Called with this item by RemoveCommand; the owner is expected to take the item out of
        /// its list.
        /// </summary>
        public Action<MatchConditionItemViewModelSlim>? OnRemove { get; set; }

        /// <summary>
        /// 検索値コントロールが設定した条件
        /// </summary>
        public MatchConditionBase? Condition { get; set; }

        /// <summary>
        /// 検索対象のフィールド名
        /// </summary>
        public ReactiveProperty<string> SearchTargetField { get; }

        public ReactiveCommand RemoveCommand { get; } = new ReactiveCommand();

        public MatchConditionItemViewModelSlim(AbstractPropertyControlViewModel parent, string moduleName, MatchConditionBase? condition, string searchTargetField)
        {
            _parent = parent;
            _moduleName = moduleName;
            Condition = condition;
            // DistinctUntilChanged means picking the same field again keeps the condition; without
            // RaiseLatestValueOnSubscribe the condition given to the constructor is not cleared by
            // the subscription.
            SearchTargetField = new ReactiveProperty<string>(searchTargetField, ReactivePropertyMode.DistinctUntilChanged);
            // フィールドが変わったら条件は作り直し (検索値コントロールより先に通知される)
            SearchTargetField.Subscribe(_ => Condition = null);
            RemoveCommand.Subscribe(() => OnRemove?.Invoke(this));
        }

        /// <summary>
        /// Recomputed on each read, so fields added to the module show up at once.
        /// </summary>
        public IEnumerable<string> SearchTargetCandidates
            => _parent.Designer.GetModule(_moduleName)?.Fields.Where(e => e.IsSearchTargetField()).Select(e => e.Name) ?? [];

        /// <summary>
        /// Goes through FindField, so "Link.Field" targets resolve to the linked module's field.
        /// </summary>
        public FieldDesignBase FieldDesign => _parent.Designer.FindField(_moduleName, SearchTargetField.Value)!;

        public IEnumerable<string> VariableCandidates
        {
            get
            {
                // The current-user module is found by the name in the app settings; when none is
                // set, only the design's own variables are offered.
                var appSettings = _parent.Designer.GetApplicationSettings();
                var m = _parent.Designer.DesignData.Modules.FirstOrDefault(e => e.Name == appSettings?.CurrentUserModuleDesignName);
                // E.g. a search variable "Id" of the current-user module is offered as
                // "CurrentUser.Id".
                var list = m?.Fields.SelectMany(e => e.GetSearchVariables()).Select(e => "CurrentUser." + e).ToList() ?? [];
                list.AddRange(_parent.Design.Fields.SelectMany(e => e.GetSearchVariables()));
                return list;
            }
        }

        MatchConditionBase IMatchConditionData.Condition
        {
            // The interface property is non-nullable, so the null that a field change leaves is
            // handed on as it is.
            get => Condition!;
            set => Condition = value;
        }

        string IMatchConditionData.SearchTargetField
        {
            get => SearchTargetField.Value;
            set => SearchTargetField.Value = value;
        }
    }
}
