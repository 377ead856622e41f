using System;

namespace java.util
{
    /// <summary>
    /// Helpers for what Java writes as expressions.
    /// </summary>
    public static class JTool
    {
        /// <summary>
        /// A rectangular jagged array, as Java's new int[a][b][c]: MakeArray&lt;int[][][]&gt;(a, b, c).
        /// Levels past the lengths given stay null, as new int[a][] does.
        /// </summary>
        public static T MakeArray<T>(params int[] lengths)
        {
            return (T) (object) Make(typeof(T), lengths, 0);
        }

        private static Array Make(Type type, int[] lengths, int level)
        {
            Type element = type.GetElementType();
            Array array = Array.CreateInstance(element, lengths[level]);
            if (element.IsArray && level + 1 < lengths.Length) {
                for (int i = 0; i < array.Length; i++) {
                    array.SetValue(Make(element, lengths, level + 1), i);
                }
            }
            return array;
        }
    }
}
