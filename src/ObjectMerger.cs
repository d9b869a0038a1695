/*
 * Builds a new value that combines two object graphs, with the right side winning wherever it
 * holds a non-empty, non-default value. MergeCore picks a path from the more derived runtime type.
 * Scalars pick one side. Arrays and ICollection<T> values are concatenated left then right.
 * IDictionary<,> values copy the left entries and merge the right values into matching keys. Other
 * objects get a fresh instance whose settable public properties are merged recursively. One
 * reference-pair set is created per public Merge call and shared down the recursion, so a (left,
 * right) pair met a second time returns right instead of recursing again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// 二つのオブジェクトのマージ
    /// </summary>
    public static class ObjectMerger
    {
        /// <summary>
        /// マージ
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>マージしたオブジェクト</returns>
        public static T Merge<T>(T left, T right)
            => (T)MergeCore(ResolveType(typeof(T), left, right), left, right,
                new HashSet<(object, object?)>(RefPairComparer.Instance))!;

        /// <summary>
        /// マージ
        /// </summary>
        /// <param name="type">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>マージしたオブジェクト</returns>
        public static object? Merge(Type type, object? left, object? right)
            => MergeCore(ResolveType(type, left, right), left, right,
                new HashSet<(object, object?)>(RefPairComparer.Instance));

        /// <summary>
        /// コア
        /// </summary>
        /// <param name="declaredType">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <param name="visited">訪問済み</param>
        /// <returns>マージしたオブジェクト</returns>
        static object? MergeCore(
            Type declaredType,
            object? left,
            object? right,
            HashSet<(object, object?)> visited)
        {
            // For object operands this is reference equality, so equal boxed values usually fail
            // here and are decided by MergeScalar instead.
            if (left == right)
            {
                return left;
            }
            if (left == null)
            {
                return right;
            }
            if (right == null)
            {
                return left;
            }

            // The declared type may be a base class or interface, so the runtime types choose the
            // path; e.g. declared IList<int> with two List<int> values gives List<int> and the
            // collection branch.
            var t = ResolveType(declaredType, left, right);
            if (IsScalar(t))
            {
                return MergeScalar(t, left, right);
            }

            // Only reference types are tracked, because each boxed struct is a new object and its
            // identity means nothing. Pairs are never removed from the set, so a pair shared in
            // two places is also answered with right on its second visit.
            if (!t.IsValueType && IsCyclic(visited, left, right))
            {
                return right;
            }

            // Array elements are copied, not merged with each other.
            if (t.IsArray)
            {
                return MergeArray(t.GetElementType()!, (Array?)left, (Array?)right);
            }

            // Must run before the collection test, because IDictionary<K,V> also implements
            // ICollection<KeyValuePair<K,V>> and would otherwise be concatenated pair by pair.
            if (TryGetGenericInterface(t, typeof(IDictionary<,>), out var dictType))
            {
                return MergeDictionary(t, dictType!, left, right, visited);
            }
            if (TryGetElementTypeForCollection(t, out var elemType, out var iColl))
            {
                return MergeCollection(t, iColl!, elemType!, left, right);
            }

            // 型の違う兄弟クラスはメンバーを読み合えないので右を優先
            if (!t.IsInstanceOfType(right))
            {
                // ResolveType falls back to the left type when neither type derives from the
                // other, so right fails this test in exactly that case.
                return right;
            }
            return MergeObjectMembers(t, left, right, visited);
        }

        /// <summary>
        /// マージ（スカラー）
        /// </summary>
        /// <param name="t">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>マージしたオブジェクト</returns>
        static object? MergeScalar(Type t, object? left, object? right)
        {
            // For strings, both null and "" count as unset on the right.
            if (t == typeof(string))
            {
                var rs = (string?)right;
                // 右が空なら左を優先、空でなければ右
                if (string.IsNullOrEmpty(rs)) return left;
                return right;
            }

            // 右 == 未設定（既定値）なら左を優先、そうでなければ右
            var dv = t.IsValueType ? Activator.CreateInstance(t) : null;
            return right == null || Equals(right, dv) ? left : right;
        }

        /// <summary>
        /// マージ（配列）
        /// </summary>
        /// <param name="elemType">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>マージしたオブジェクト</returns>
        static Array? MergeArray(Type elemType, Array? left, Array? right)
        {
            if (left == null) return right;
            if (right == null) return left;

            // Result length is n + m; e.g. [1,2] and [2] give [1,2,2], with duplicates kept.
            var n = left.Length;
            var m = right.Length;

            var dst = Array.CreateInstance(elemType, n + m);
            Array.Copy(left, 0, dst, 0, n);
            Array.Copy(right, 0, dst, n, m);

            return dst;
        }

        /// <summary>
        /// マージ（辞書）
        /// </summary>
        /// <param name="runtimeDictType">型</param>
        /// <param name="iDictType">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <param name="visited">訪問済み</param>
        /// <returns>マージしたオブジェクト</returns>
        static object? MergeDictionary(
            Type runtimeDictType,
            Type iDictType,
            object? left,
            object? right,
            HashSet<(object, object?)> visited)
        {
            if (left == null) return right;
            if (right == null) return left;

            // Key and value types come from the interface's generic arguments, not from the
            // runtime class.
            var (keyType, valType) = GetKeyValueType(iDictType);

            // The result is a fresh instance of the runtime dictionary class, set up only by its
            // parameterless constructor.
            var dst = CreateInstanceOrThrow(runtimeDictType);

            // The members are taken from the interface type, so invoking them works even when the
            // class implements them explicitly.
            var iContainsKey = iDictType.GetMethod("ContainsKey")!;
            var iAdd = iDictType.GetMethod("Add", [keyType, valType])!;
            var iIndexer = iDictType.GetProperty("Item")!;

            // まず左をそのままコピー
            foreach (var (k, v) in AsKeyValueSeq((IEnumerable)left))
            {
                iAdd.Invoke(dst, [k!, v!]);
            }

            // 右を順に反映：キーが無ければ追加、あれば値同士をマージ
            foreach (var (k, rv) in AsKeyValueSeq((IEnumerable)right))
            {
                // Keys found only on the right are added unchanged.
                if (!(bool)iContainsKey.Invoke(dst, [k!])!)
                {
                    iAdd.Invoke(dst, [k!, rv!]);
                    continue;
                }

                // For a shared key, the values are merged recursively. E.g. {"a":1} with
                // {"a":0,"b":2} gives {"a":1,"b":2}, since 0 is the int default.
                var lv = iIndexer.GetValue(dst, [k!]);
                var merged = MergeCore(valType, lv, rv, visited);

                iIndexer.SetValue(dst, merged, [k!]);
            }

            return dst;
        }

        /// <summary>
        /// マージ（コレクション）
        /// </summary>
        /// <param name="runtimeType">型</param>
        /// <param name="iCollType">型</param>
        /// <param name="elemType">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>マージしたオブジェクト</returns>
        static object? MergeCollection(Type runtimeType, Type iCollType, Type elemType, object? left, object? right)
        {
            if (left == null) return right;
            if (right == null) return left;

            var add = iCollType.GetMethod("Add")!; // ICollection<T>.Add は存在前提

            // Items are appended, not merged. A List<int> keeps duplicates, while a HashSet<int>
            // {1,2} with {2,3} yields {1,2,3} because its Add ignores an element already present.
            var dst = CreateInstanceOrThrow(runtimeType);

            // 左 → 右の順で追記
            foreach (var it in (IEnumerable)left)
            {
                add.Invoke(dst, [it!]);
            }

            foreach (var it in (IEnumerable)right)
            {
                add.Invoke(dst, [it!]);
            }

            return dst;
        }

        /// <summary>
        /// マージ（プロパティ）
        /// </summary>
        /// <param name="type">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <param name="visited">訪問済み</param>
        /// <returns>マージしたオブジェクト</returns>
        static object? MergeObjectMembers(Type type, object? left, object? right, HashSet<(object, object?)> visited)
        {
            if (left == null) return right;
            if (right == null) return left;

            // Both inputs stay untouched. Fields, indexers and properties without a setter are not
            // merged, so they keep whatever the constructor gives them.
            var instance = CreateInstanceOrThrow(type);

            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                  .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && p.SetMethod != null))
            {
                var lv = p.GetValue(left);
                var rv = p.GetValue(right);
                // Each property uses its declared type so ResolveType can narrow it. E.g. Name "A"
                // against "" stays "A".
                var merged = MergeCore(p.PropertyType, lv, rv, visited);
                p.SetValue(instance, merged);
            }
            return instance;
        }

        /// <summary>
        /// 型解決（より派生した型で解決）
        /// </summary>
        /// <param name="declared">型</param>
        /// <param name="left">一つ目のオブジェクト</param>
        /// <param name="right">二つ目のオブジェクト</param>
        /// <returns>解決した型</returns>
        static Type ResolveType(Type declared, object? left, object? right)
        {
            // Picks the more derived of the two runtime types; e.g. left Base and right Derived
            // give Derived. With one side null, the other side's type wins. With both null, the
            // declared type is used.
            var lt = left?.GetType();
            var rt = right?.GetType();

            if (lt != null && rt != null)
            {
                if (lt == rt)
                {
                    return lt;
                }

                if (lt.IsAssignableFrom(rt))
                {
                    return rt;
                }

                if (rt.IsAssignableFrom(lt))
                {
                    return lt;
                }
            }

            return lt ?? rt ?? declared;
        }

        /// <summary>
        /// スカラーか判定
        /// </summary>
        /// <param name="t">型</param>
        /// <returns>true:スカラーだ</returns>
        static bool IsScalar(Type t)
        {
            // Types listed here are replaced whole rather than walked by property. Nullable<T> is
            // unwrapped so that int? is treated like int.
            if (t == typeof(string)) return true;
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(decimal)
                || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid);
        }

        /// <summary>
        /// 要素の型を取得
        /// </summary>
        /// <param name="t">見る型</param>
        /// <param name="elemType">要素の型</param>
        /// <param name="iColl">コレクションインタフェース</param>
        /// <returns>true:取れる</returns>
        static bool TryGetElementTypeForCollection(Type t, out Type? elemType, out Type? iColl)
        {
            elemType = null;
            iColl = null;

            // T[] は別のロジック
            if (t.IsArray) return false;

            // 具体クラスが直接ICollection<T>ならそれを採用
            iColl = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>)
                    ? t
                    : t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));

            // When several ICollection<> interfaces are implemented, the first one returned by
            // GetInterfaces is used.
            if (iColl != null)
            {
                elemType = iColl.GetGenericArguments()[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts t itself when it is the constructed generic type; otherwise it takes the first
        /// matching interface.
        /// </summary>
        static bool TryGetGenericInterface(Type t, Type genericDef, out Type? concrete)
        {
            concrete = null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == genericDef)
            {
                concrete = t;
                return true;
            }

            concrete = t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericDef);
            return concrete != null;
        }

        /// <summary>
        /// Used for every new container and object. Reference types need a public parameterless
        /// constructor, which GetConstructor with Type.EmptyTypes finds, or merging throws
        /// InvalidOperationException.
        /// </summary>
        static object CreateInstanceOrThrow(Type t)
        {
            // 構造体は既定のコンストラクタで作る
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t)!;
            }
            var ctor = t.GetConstructor(Type.EmptyTypes);
            if (ctor == null)
            {
                throw new InvalidOperationException($"型 '{t.FullName}' にパラメータレス コンストラクタがありません。");
            }
            return ctor.Invoke(null);
        }

        /// <summary>
        /// HashSet.Add returns false when the pair is already present, so true means this exact
        /// pair of references was entered earlier in the same Merge call.
        /// </summary>
        internal static bool IsCyclic(HashSet<(object, object?)> v, object l, object? r)
            => !v.Add((l, r));

        internal static (Type keyType, Type valType) GetKeyValueType(Type iDictType)
        {
            var args = iDictType.GetGenericArguments();
            if (args.Length != 2)
            {
                throw new InvalidOperationException("IDictionary<,> の型引数が取得できません。");
            }
            return (args[0], args[1]);
        }

        /// <summary>
        /// Key and Value are read by property name, so any enumerated element that exposes them,
        /// such as KeyValuePair&lt;K,V&gt;, can be read without knowing its generic type.
        /// </summary>
        internal static IEnumerable<(object key, object? val)> AsKeyValueSeq(IEnumerable seq)
        {
            foreach (var item in seq)
            {
                var tp = item.GetType();
                var key = tp.GetProperty("Key")!.GetValue(item)!;
                var val = tp.GetProperty("Value")!.GetValue(item);
                yield return (key, val);
            }
        }

        /// <summary>
        /// Compares by identity rather than by overridden Equals or GetHashCode, so two equal but
        /// distinct objects are not taken as already visited. RuntimeHelpers.GetHashCode gives the
        /// identity hash, and it returns 0 for a null right side.
        /// </summary>
        sealed class RefPairComparer : IEqualityComparer<(object L, object? R)>
        {
            public static readonly RefPairComparer Instance = new();

            public bool Equals((object L, object? R) x, (object L, object? R) y)
                => ReferenceEquals(x.L, y.L) && ReferenceEquals(x.R, y.R);

            public int GetHashCode((object L, object? R) obj)
                => HashCode.Combine(
                    RuntimeHelpers.GetHashCode(obj.L),
                    RuntimeHelpers.GetHashCode(obj.R));
        }
    }
}
