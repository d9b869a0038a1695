/*
 * Exercises the match-condition dialog's view models. Rows and nested groups are added through
 * their commands, and a search control attached to a row writes that row's condition. Aggregate
 * folds rows and groups into one MultiMatchCondition, and From rebuilds rows and groups from a
 * saved one. Every test starts from a module M with a text field Name and a number field Age.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Xunit;
using static Codeer.LowCode.Blazor.Repository.Match.MatchComparison;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// 一致条件ダイアログ: 行とグループ(検索値コントロールが行の条件を作る)から条件を集約し、保存した条件から組み立て直す
/// </summary>
public class ConditionTests
{
    readonly DetailLayoutDesignViewModel _parent;

    public ConditionTests()
    {
        var module = new ModuleDesign { Name = "M", Fields = [new TextFieldDesign { Name = "Name" }, new NumberFieldDesign { Name = "Age" }] };
        var designer = new DesignerViewModel();
        designer.DesignData.Modules.Add(module);
        // 条件の行が親に求めるのはデザイナーとモジュールだけ (MainControlManagerはLinuxでは作れない)
        _parent = new DetailLayoutDesignViewModel(new DetailLayoutDesign(), new ModuleInstance(designer, null!, module, ModuleWindowType.ModuleLayout));
    }

    /// <summary>
    /// With null the dialog opens as an empty root condition, as the first test asserts; with a
    /// saved condition its rows and groups are rebuilt from it.
    /// </summary>
    MatchConditionContentViewModel Open(MultiMatchCondition? saved) => MatchConditionContentViewModel.For(_parent, "M").From(saved);

    static MatchConditionItemViewModelSlim AddRow(MatchConditionContentViewModel content, string field)
    {
        // AddCommand appends the new row at the end of Items, so [^1] is the row just added;
        // AddGroup relies on the same order for Groups.
        content.AddCommand.Execute();
        content.Items[^1].SearchTargetField.Value = field;
        return content.Items[^1];
    }

    static MatchConditionContentViewModel AddGroup(MatchConditionContentViewModel content, SearchOperator op)
    {
        content.AddGroupCommand.Execute();
        content.Groups[^1].Operator = op;
        return content.Groups[^1];
    }

    static FieldValueMatchCondition Value(string variable, MatchComparison comparison, object value)
        => new() { SearchTargetVariable = variable, Comparison = comparison, Value = new(value) };

    /// <summary>
    /// Condition trees are compared by their serialized text, so nested children, comparisons and
    /// values must all match.
    /// </summary>
    static string Json(object condition) => JsonConverterEx.SerializeObject(condition);

    [Fact]
    public void AggregateIsRebuiltIntoTheSameCondition()
    {
        var content = Open(null);
        Assert.True(content is { IsRootCondition: true, Items.Count: 0, Groups.Count: 0 });
        // A literal value on the Name row aggregates to Name.Value Equal a.
        new IdSearchControlViewModel(AddRow(content, "Name")).Value.Value = "a";
        // Both bounds on the Age row yield one FieldMatchCondition for Age holding GreaterThan 1
        // and LessThan 9.
        var range = new NumberSearchControlViewModel(AddRow(content, "Age"));
        range.GreaterThan.Value.Value.Value = 1m;
        range.LessThan.Value.Value.Value = 9m;
        var group = AddGroup(content, SearchOperator.Or);
        var variable = new IdSearchControlViewModel(AddRow(group, "Name"));
        // Turning off IsLiteral makes the row compare against a variable, which aggregates as a
        // FieldVariableMatchCondition instead of a value comparison.
        variable.IsLiteral.Value = false;
        variable.Variable.Value = "CurrentUser.Name.Value";
        new IdSearchControlViewModel(AddRow(AddGroup(group, SearchOperator.And), "Name")).Value.Value = "b";

        var aggregate = content.Aggregate();
        Assert.Equal(Json(new MultiMatchCondition
        {
            Children =
            [
                Value("Name.Value", Equal, "a"),
                new FieldMatchCondition { FieldName = "Age", Children = [Value("Age.Value", GreaterThan, 1m), Value("Age.Value", LessThan, 9m)] },
                new MultiMatchCondition
                {
                    IsOrMatch = true,
                    Children =
                    [
                        new FieldVariableMatchCondition { SearchTargetVariable = "Name.Value", Variable = "CurrentUser.Name.Value" },
                        new MultiMatchCondition { Children = [Value("Name.Value", Equal, "b")] },
                    ],
                },
            ],
        }), Json(aggregate));

        // Reopening the aggregate must give the same tree back, the top-level rows in their order,
        // and nested groups that are not the root.
        var rebuilt = Open(aggregate);
        Assert.Equal(Json(aggregate), Json(rebuilt.Aggregate()));
        Assert.Equal(["Name", "Age"], rebuilt.Items.Select(e => e.SearchTargetField.Value));
        Assert.False(rebuilt.Groups[0].Groups[0].IsRootCondition);
    }

    [Fact]
    public void RowsWithoutConditionAreLeftOut()
    {
        var content = Open(null);
        // A row with a field but no control value contributes nothing.
        AddRow(content, "Age");
        var changed = AddRow(content, "Name");
        new IdSearchControlViewModel(changed).Value.Value = "a";
        // Switching the row's field after its value was set drops the row's condition, so the
        // aggregate stays an empty MultiMatchCondition.
        changed.SearchTargetField.Value = "Age";

        Assert.Equal(Json(new MultiMatchCondition()), Json(content.Aggregate()));
    }

    [Fact]
    public void RemoveCommandsDropRowsAndGroupsButNotTheSavedCondition()
    {
        var saved = new MultiMatchCondition
        {
            Children = [Value("Name.Value", Equal, "a"), Value("Age.Value", Equal, 3m), new MultiMatchCondition { Children = [Value("Name.Value", Equal, "b")] }],
        };
        var savedJson = Json(saved);
        var content = Open(saved);

        // Removes the Name row and the nested group of the rebuilt dialog, then adds and removes a
        // row and a group to check that fresh ones go too.
        content.Items[0].RemoveCommand.Execute();
        content.Groups[0].RemoveGroupCommand.Execute();
        AddRow(content, "Name").RemoveCommand.Execute();
        AddGroup(content, SearchOperator.Or).RemoveGroupCommand.Execute();

        Assert.Equal(["Age"], content.Items.Select(e => e.SearchTargetField.Value));
        Assert.Empty(content.Groups);
        Assert.Equal(Json(new MultiMatchCondition { Children = [Value("Age.Value", Equal, 3m)] }), Json(content.Aggregate()));
        Assert.Equal(savedJson, Json(saved));
    }

    [Fact]
    public void RangeControlReadsAndRewritesTheRowCondition()
    {
        var row = Open(new MultiMatchCondition
        {
            Children = [new FieldMatchCondition { FieldName = "Age", Children = [Value("Age.Value", GreaterThan, 1m), Value("Age.Value", LessThan, 9m)] }],
        }).Items[0];
        var range = new NumberSearchControlViewModel(row);
        Assert.Equal(1m, range.GreaterThan.Value.Value.Value);
        Assert.Equal(9m, range.LessThan.Value.Value.Value);

        range.GreaterThan.Value.Value.Value = null;
        // With one bound left the row's condition becomes a MultiMatchCondition holding just that
        // comparison, not a FieldMatchCondition; with none the row has no condition.
        Assert.Equal(Json(new MultiMatchCondition { Children = [Value("Age.Value", LessThan, 9m)] }), Json(row.Condition!));
        range.LessThan.Value.Value.Value = null;
        Assert.Null(row.Condition);
    }

    [Fact]
    public void FieldConditionRowsWriteTheirEditsBack()
    {
        var value = Value("Name.Value", Equal, "a");
        // Row view models given a null parent write edits straight into the condition object they
        // were built on.
        new FieldValueMatchConditionViewModel(null!, value).Value.Value = "b";
        var variable = new FieldVariableMatchCondition { Variable = "CurrentUser.Id.Value" };
        new FieldVariableMatchConditionViewModel(null!, variable).Value.Value = "CurrentUser.Name.Value";

        Assert.Equal("b", value.Value.GetValue());
        Assert.Equal("CurrentUser.Name.Value", variable.Variable);
    }

    [Fact]
    public void InversionIsTheNegatedEqualComparison()
    {
        var condition = Value("Name.Value", Like, "a");
        var row = new FieldValueMatchConditionViewModel(null!, condition);

        // Inverting a Like condition stores NotEqual while the row shows Equal; reopening a
        // NotEqual condition shows Equal with inversion on, and choosing Like again stores Like
        // and clears inversion.
        row.IsInverted.Value = true;
        Assert.Equal((NotEqual, "Equal"), (condition.Comparison, row.Comparison.Value));
        var reopened = new FieldValueMatchConditionViewModel(null!, condition);
        Assert.Equal(("Equal", true), (reopened.Comparison.Value, reopened.IsInverted.Value));

        row.Comparison.Value = "Like";
        Assert.Equal((Like, false), (condition.Comparison, row.IsInverted.Value));
    }
}
