using System;

namespace java.lang
{
    /// <summary>
    /// java.lang.System.
    /// </summary>
    public static class JSystem
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Copies <paramref name="length"/> elements; overlapping ranges of one array copy as if through a temporary.
        /// Elements of another type (XInt into int) go through that type's implicit conversion.
        /// </summary>
        public static void Arraycopy(Array src, int srcPos, Array dest, int destPos, int length)
        {
            Type from = src.GetType().GetElementType();
            Type to = dest.GetType().GetElementType();
            System.Reflection.MethodInfo conv = to.IsAssignableFrom(from) ? null : Implicit(from, from, to) ?? Implicit(to, from, to);
            if (conv == null) {
                Array.Copy(src, srcPos, dest, destPos, length);
                return;
            }
            for (int i = 0; i < length; i++) {
                dest.SetValue(conv.Invoke(null, new object[] { src.GetValue(srcPos + i) }), destPos + i);
            }
        }

        /// <summary>The implicit conversion from one type to another that owner declares, or null.</summary>
        static System.Reflection.MethodInfo Implicit(Type owner, Type from, Type to)
        {
            foreach (System.Reflection.MethodInfo m in owner.GetMethods()) {
                if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType == from) {
                    return m;
                }
            }
            return null;
        }
    }
}
