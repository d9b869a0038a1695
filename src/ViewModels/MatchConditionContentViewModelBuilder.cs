/*
 * Converts a stored MultiMatchCondition tree into editable content view models, recursing into
 * nested groups. Each level takes And or Or from IsOrMatch. Nested groups become child contents
 * with a remove callback, and every other condition becomes an item row labeled with its field
 * name.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// 保存された一致条件から MatchConditionContentViewModel を組み立てる
    /// </summary>
    internal class MatchConditionContentViewModelBuilder
    {
        private readonly AbstractPropertyControlViewModel _parent;
        private readonly string _moduleName;

        public MatchConditionContentViewModelBuilder(AbstractPropertyControlViewModel parent, string moduleName)
        {
            _parent = parent;
            _moduleName = moduleName;
        }

        public MatchConditionContentViewModel From(MultiMatchCondition? condition) => Build(condition, true);

        private MatchConditionContentViewModel Build(MultiMatchCondition? condition, bool isRoot)
        {
            // A null condition gives an empty content using And.
            var content = new MatchConditionContentViewModel(_parent, _moduleName)
            {
                IsRootCondition = isRoot,
                Operator = condition?.IsOrMatch == true ? SearchOperator.Or : SearchOperator.And,
            };
            foreach (var child in condition?.Children ?? [])
            {
                // FieldMatchCondition is tested first, so a condition that is also a group is
                // shown as an item row instead of being expanded as a group.
                if (child is not FieldMatchCondition && child is MultiMatchCondition group)
                {
                    var groupContent = Build(group, false);
                    // Each callback captures this level's content, so removing a group or an item
                    // takes it out of the list it was added to.
                    groupContent.OnRemoveGroup = e => content.Groups.Remove(e);
                    content.Groups.Add(groupContent);
                    continue;
                }
                // Field conditions supply their field name directly; other conditions derive it
                // through VariableName from their search target variable, or from an empty string
                // when they expose none.
                var fieldName = child is FieldMatchCondition field ? field.FieldName
                    : new VariableName((child as IFieldMatchCondition)?.SearchTargetVariable ?? string.Empty).FieldName.FullName;
                content.Items.Add(new MatchConditionItemViewModelSlim(_parent, _moduleName, child, fieldName)
                {
                    OnRemove = e => content.Items.Remove(e),
                });
            }
            return content;
        }
    }
}
