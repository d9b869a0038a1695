/*
 * Builds the designer's event-handler choices and adds a create-new sentinel, which
 * AdjustFunctionName later turns into a generated handler name.
 */
using Codeer.LowCode.Blazor.Components.Primitives;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Script.Internal;
using System.Collections.Generic;
using System.Linq;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    internal static class ModuleMemberScriptDefinitionsExtensions
    {
        /// <summary>
        /// The candidate list and AdjustFunctionName compare against this same text.
        /// </summary>
        const string NewFunction = "-> Create New";

        internal static List<DisplayTextAndValue> GetEventHandlerCandidates(this ModuleScriptDefinitions definitions, ScriptMethodAttribute attr)
        {
            var names = definitions.GetFunctionCandidates(attr);
            // Adds to the list GetFunctionCandidates returns; each entry's display text and value
            // are the same.
            names.Add(NewFunction);
            return names.Select(e => new DisplayTextAndValue() { DisplayText = e, Value = e }).ToList();
        }

        internal static string? AdjustFunctionName(string? srcFunctionName, string fieldName, string eventName)
        {
            if (srcFunctionName != NewFunction)
            {
                return srcFunctionName;
            }
            // Only the sentinel is replaced: field Button1 and event Click give Button1_Click.
            return fieldName + "_" + eventName;
        }
    }
}
