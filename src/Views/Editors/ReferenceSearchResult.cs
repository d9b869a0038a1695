namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// Result item of the reference search.
    /// </summary>
    internal sealed class ReferenceResult
    {
        public string TargetName { get; init; } = string.Empty;
        public ReferenceSourceType SourceType { get; init; }

        /// <summary>Kind of the reference (e.g. "PageFrame", "Field").</summary>
        public string DisplayKind { get; init; } = string.Empty;
        /// <summary>Where the reference is defined (e.g. "DetailFrame (Registration Details)").</summary>
        public string DisplayLocation { get; init; } = string.Empty;
        /// <summary>The referenced expression (e.g. "DetailFrame.Title", "OnLoaded").</summary>
        public string DisplayDetail { get; init; } = string.Empty;

        /// <summary>PageFrame name for navigation (non-null only for PageFrame results).</summary>
        public string? PageFrameName { get; init; }
        /// <summary>Section for navigation (non-null only for PageFrame results).</summary>
        public PageFrameSection? PageFrameSection { get; init; }

        /// <summary>Owner module name for navigation (Field or Script results).</summary>
        public string? OwnerModuleName { get; init; }
        /// <summary>Field name (Field results).</summary>
        public string? FieldName { get; init; }
        /// <summary>Member path on the property (Field results), e.g. "DetailLayouts[...].Title.Text.Value".</summary>
        public string? PropertyName { get; init; }

        /// <summary>Script line index for navigation (Script results).</summary>
        public int? ScriptLine { get; init; }
        /// <summary>Script column index for navigation (Script results).</summary>
        public int? ScriptColumn { get; init; }

        public static ReferenceResult ForAppSettings(string targetName, string memberPath) => new()
        {
            TargetName = targetName,
            SourceType = ReferenceSourceType.AppSettings,
            DisplayKind = "AppSettings",
            DisplayLocation = "AppSettings",
            DisplayDetail = $"AppSettings.{memberPath}",
        };

        public static ReferenceResult ForPageFrame(string targetName, string pageFrameName, PageFrameSection section, string? propertyInfo = null)
        {
            var extra = string.IsNullOrWhiteSpace(propertyInfo) ? string.Empty : $": {propertyInfo}";
            return new()
            {
                TargetName = targetName,
                SourceType = ReferenceSourceType.PageFrame,
                PageFrameName = pageFrameName,
                PageFrameSection = section,
                DisplayKind = "PageFrame",
                DisplayLocation = $"{pageFrameName} ({section})",
                DisplayDetail = $"{pageFrameName}.{section}{extra}",
            };
        }

        public static ReferenceResult ForModuleField(string targetName, string ownerModuleName, string fieldName, string propertyName)
        {
            var sep = string.IsNullOrEmpty(propertyName) ? string.Empty : ".";
            var detail = IsListOrSearchLayoutEntry(propertyName)
                ? $"{ownerModuleName}{sep}{propertyName}"
                : $"{ownerModuleName}.{fieldName}{sep}{propertyName}";
            return new()
            {
                TargetName = targetName,
                SourceType = ReferenceSourceType.ModuleField,
                OwnerModuleName = ownerModuleName,
                FieldName = fieldName,
                PropertyName = propertyName,
                DisplayKind = "Field",
                DisplayLocation = $"{ownerModuleName}.{fieldName}",
                DisplayDetail = detail,
            };
        }

        public static ReferenceResult ForScript(string targetName, string ownerModuleName, int line, int column, string snippet) => new()
        {
            TargetName = targetName,
            SourceType = ReferenceSourceType.Script,
            OwnerModuleName = ownerModuleName,
            ScriptLine = line,
            ScriptColumn = column,
            DisplayKind = "Script",
            DisplayLocation = $"{ownerModuleName}.cs : ({line + 1}, {column + 1})",
            DisplayDetail = snippet,
        };

        internal static bool IsListOrSearchLayoutEntry(string? p) =>
            !string.IsNullOrEmpty(p) && (p!.StartsWith("DetailLayouts[", System.StringComparison.Ordinal) ||
                                         p.StartsWith("ListLayouts[", System.StringComparison.Ordinal) ||
                                         p.StartsWith("SearchLayouts[", System.StringComparison.Ordinal));
    }

    /// <summary>
    /// Wrapper that adds UI-specific navigation behavior to a <see cref="ReferenceResult"/>.
    /// The underlying result is intentionally UI-agnostic so it can be used in other contexts.
    /// </summary>
    internal sealed class ReferenceItem
    {
        public ReferenceItem(ReferenceResult result) => Result = result;

        public ReferenceResult Result { get; }

        public string Kind => Result.DisplayKind;
        public string Location => Result.DisplayLocation;
        public string Detail => Result.DisplayDetail;
    }
}
