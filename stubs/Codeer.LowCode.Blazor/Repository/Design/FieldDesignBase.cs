// Replaces part of the runtime library Codeer.LowCode.Blazor: the base of the field designs of a module.
using System.Reflection;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Utils;

namespace Codeer.LowCode.Blazor.Repository.Design;

public abstract class FieldDesignBase
{
    /// <summary>
    /// デザイナの検索値コントロールの名前空間
    /// </summary>
    protected const string SearchControlNamespace = "Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews.";

    public string Name { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// 検索条件で使える変数 ("Name.Value" など)
    /// </summary>
    public virtual IEnumerable<string> GetSearchVariables() => [];

    /// <summary>
    /// 検索条件の対象にできるか
    /// </summary>
    public bool IsSearchTargetField() => GetSearchControlTypeFullName() != null;

    /// <summary>
    /// デザイナで検索値を入力するコントロールの型のフルネーム (検索対象でなければnull)
    /// </summary>
    public virtual string? GetSearchControlTypeFullName() => null;

    /// <summary>
    /// 別の種類のフィールドを作り、同じ名前で型の合うプロパティを写す
    /// </summary>
    public FieldDesignBase CreateAndCopy(string typeName)
    {
        var type = TypeFinder.GetType(typeName) ?? throw new ArgumentException($"Unknown field design type: {typeName}", nameof(typeName));
        var created = (FieldDesignBase)Activator.CreateInstance(type)!;
        foreach (var src in GetDesignProperties())
        {
            var dst = type.GetProperty(src.Name, BindingFlags.Public | BindingFlags.Instance);
            if (dst is null || !dst.CanWrite || !dst.PropertyType.IsAssignableFrom(src.PropertyType)) continue;
            dst.SetValue(created, src.GetValue(this));
        }
        return created;
    }

    /// <summary>
    /// 空のプロパティに既定値を入れる (名前が無ければ種類名、null の文字列は空、null のオブジェクトは新規)
    /// </summary>
    public virtual void ApplyDefaultValues(DesignerScope scope)
    {
        if (string.IsNullOrEmpty(Name)) Name = FieldDesignManager.GetDisplayName(GetType());
        foreach (var p in GetDesignProperties().Where(p => p.CanWrite))
        {
            if (p.GetValue(this) != null) continue;
            if (p.PropertyType == typeof(string)) p.SetValue(this, string.Empty);
            else if (p.PropertyType.IsClass && p.PropertyType != typeof(object) && !p.PropertyType.IsAbstract && p.PropertyType.GetConstructor(Type.EmptyTypes) != null)
                p.SetValue(this, Activator.CreateInstance(p.PropertyType));
        }
    }

    /// <summary>
    /// 読めるpublicなプロパティ (インデクサは除く)
    /// </summary>
    internal IEnumerable<PropertyInfo> GetDesignProperties()
        => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
}
