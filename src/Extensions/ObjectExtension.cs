/*
 * Walks a dotted property path by reflection and returns null once a property is missing or a
 * value on the path is null.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    internal static class ObjectExtension
    {
        public static object? ReduceMemberNames(this object sourceObject, string memberPath)
            => memberPath.Split('.').Aggregate(sourceObject, (obj, member) => obj?.GetType().GetProperty(member)?.GetValue(obj));

        public static T? ReduceMemberNames<T>(this object sourceObject, string memberPath)
            where T : class
            => sourceObject.ReduceMemberNames(memberPath) as T;
    }
}
