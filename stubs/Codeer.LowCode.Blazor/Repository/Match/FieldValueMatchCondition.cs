// Replaces part of the runtime library Codeer.LowCode.Blazor: a field compared with a fixed value, or with a variable.
namespace Codeer.LowCode.Blazor.Repository.Match;

public class FieldValueMatchCondition : MatchConditionBase, IFieldMatchCondition
{
    public string SearchTargetVariable { get; set; } = string.Empty;
    public MatchComparison Comparison { get; set; }
    public MultiTypeValue Value { get; set; } = new();
}

public class FieldVariableMatchCondition : MatchConditionBase, IFieldMatchCondition
{
    public string SearchTargetVariable { get; set; } = string.Empty;
    public MatchComparison Comparison { get; set; }

    /// <summary>
    /// 比べる変数 ("CurrentUser.Id.Value" など)
    /// </summary>
    public string Variable { get; set; } = string.Empty;
}

/// <summary>
/// 条件の値 (文字列、数値、日付、日時、真偽のどれか1つ)
/// </summary>
public class MultiTypeValue
{
    public MultiTypeValue() { }

    public MultiTypeValue(object? value) => SetValue(value);

    public string? Text { get; set; }
    public decimal? Number { get; set; }
    public DateOnly? Date { get; set; }
    public DateTime? DateTime { get; set; }
    public bool? Boolean { get; set; }

    public object? GetValue() => (object?)Text ?? (object?)Number ?? (object?)Date ?? (object?)DateTime ?? Boolean;

    public void SetValue(object? value)
    {
        Text = null; Number = null; Date = null; DateTime = null; Boolean = null;
        switch (value)
        {
            case null: break;
            case string s: Text = s; break;
            case bool b: Boolean = b; break;
            case DateOnly d: Date = d; break;
            case System.DateTime t: DateTime = t; break;
            case IConvertible c: Number = c.ToDecimal(null); break;
            default: throw new ArgumentException($"Unsupported value type: {value.GetType()}", nameof(value));
        }
    }
}
