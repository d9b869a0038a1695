namespace Codeer.LowCode.Blazor.Designer.Views.Controls.Base;

/// <summary>
/// ドキュメントペインのインターフェイス
/// </summary>
internal interface IDocumentPane
{
	/// <summary>
	/// 変更を元に戻す
	/// </summary>
	void Revert();

	/// <summary>
	/// 変更があるかどうか
	/// </summary>
	bool HasChange { get; }
}
