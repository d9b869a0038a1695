namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// フィールドの検索条件のビューモデル
    /// </summary>
    internal interface IFieldMatchConditionViewModel
    {
    }
}
