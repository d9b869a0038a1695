/*
 * Named new-project template: Create writes an empty DesignData as the project file inside the
 * given folder, and the name is what ToString shows in selection lists.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using System.IO;

namespace Codeer.LowCode.Blazor.Designer.Models
{
    /// <summary>
    /// 新規プロジェクトのテンプレート(空のプロジェクトを作る)
    /// </summary>
    internal class DesignerTemplate
    {
        private readonly string _name;

        public DesignerTemplate(string name) => _name = name;

        /// <summary>
        /// プロジェクトのフォルダを作る
        /// </summary>
        /// <param name="projectPath">プロジェクトのフォルダ</param>
        public void Create(string projectPath)
            => DesignDataFileManager.Save(Path.Combine(projectPath, DesignDataFileManager.ProjectFileName), new DesignData());

        public override string ToString() => _name;
    }
}
