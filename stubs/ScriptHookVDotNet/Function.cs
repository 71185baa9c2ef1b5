/*
 * Stand-in for the script host's API: calling natives. Function.Call answers from the world
 * model the natives whose results the program uses; every other native is accepted and does
 * nothing, returning the default value.
 */
using System;
using GTA.Math;

namespace GTA.Native
{
    public class InputArgument
    {
        internal object Value;
        protected InputArgument() { }
        internal InputArgument(object value) { Value = value; }

        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(byte value) => new InputArgument((int)value);
        public static implicit operator InputArgument(uint value) => new InputArgument(unchecked((int)value));
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument((float)value);
        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value?.Handle ?? 0);
        public static unsafe implicit operator InputArgument(int* value) => new InputArgument(new IntPtr(value));
        public static unsafe implicit operator InputArgument(float* value) => new InputArgument(new IntPtr(value));
    }

    public class OutputArgument : InputArgument
    {
        public OutputArgument() { }
        internal object Result;
        public T GetResult<T>() => Result == null ? default(T) : (T)Function.Convert(Result, typeof(T));
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments) { Natives.Invoke(hash, arguments); }

        public static T Call<T>(Hash hash, params InputArgument[] arguments) =>
            (T)Convert(Natives.Invoke(hash, arguments), typeof(T));

        internal static object Convert(object value, Type type)
        {
            if (typeof(Entity).IsAssignableFrom(type)) return Activator.CreateInstance(type, value == null ? 0 : System.Convert.ToInt32(value));
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            // Any Vector3 result that a native does not supply comes back as zero here, where the
            // game would return the native's real vector.
            if (type == typeof(Vector3)) return Vector3.Zero;
            return System.Convert.ChangeType(value, type);
        }
    }
}
