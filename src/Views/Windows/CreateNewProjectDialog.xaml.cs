/*
 * Dialog that collects a parent folder, a project name and a template for a new project. Callers
 * read FullPath and DesignerTemplate after the dialog closes. The template list is filled from the
 * statically imported Templates, and the first entry is preselected.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using MahApps.Metro.Controls;
using System;
using System.IO;
using System.Windows;
using static Codeer.LowCode.Blazor.Designer.Models.DesignerTemplateCandidate;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// CreateNewProjectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CreateNewProjectDialog : MetroWindow
    {
        public CreateNewProjectDialog(string dir)
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _folder.Text = dir;
            foreach (var t in Templates) _templates.Items.Add(t);
            _templates.SelectedIndex = 0;
        }

        /// <summary>
        /// For example, folder C:\Work and name App give C:\Work\App.
        /// </summary>
        public string FullPath => Path.Combine(_folder.Text, _name.Text);

        /// <summary>
        /// Returns the selected template's Create method as a delegate for the caller to invoke
        /// later.
        /// </summary>
        public Action<string> DesignerTemplate => ((Models.DesignerTemplate)_templates.SelectedItem).Create;

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void SelectFolder_Click(object sender, RoutedEventArgs e)
        {
            using var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                Title = "Select Folder"
            };
            var result = dialog.ShowDialog();
            // Setting Topmost and then clearing it brings this dialog to the front after the
            // folder picker closes, without keeping it above other windows.
            Topmost = true;
            Topmost = false;

            // Cancelling the picker keeps the folder text as it was.
            if (result != CommonFileDialogResult.Ok) return;
            _folder.Text = dialog.FileName;
        }
    }
}
