// Stand-in for WindowsAPICodePack's CommonOpenFileDialog: only the members the designer calls,
// on WPF's OpenFolderDialog / OpenFileDialog.
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs;

public enum CommonFileDialogResult
{
    /// <summary>
    /// Ok is 0 here; in WindowsAPICodePack, None is 0 and Ok is 1.
    /// </summary>
    Ok,
    Cancel,
}

public class CommonOpenFileDialog : IDisposable
{
    public bool IsFolderPicker { get; set; }

    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// 選ばれたフォルダまたはファイルのパス
    /// </summary>
    public string FileName { get; private set; } = string.Empty;

    public CommonFileDialogResult ShowDialog()
    {
        CommonItemDialog dialog = IsFolderPicker ? new OpenFolderDialog { Title = Title } : new OpenFileDialog { Title = Title };
        if (dialog.ShowDialog() != true) return CommonFileDialogResult.Cancel;
        FileName = dialog is OpenFolderDialog folder ? folder.FolderName : ((OpenFileDialog)dialog).FileName;
        return CommonFileDialogResult.Ok;
    }

    // The WPF dialogs it runs on hold nothing to release.
    public void Dispose() { }
}
