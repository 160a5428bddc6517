// Stands in for Mono.Android's Java.Lang.Object, the base of every Android object.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Android objects; an int kept in a view's Tag travels as one of these.
    /// </summary>
    public class Object
    {
        private readonly object value;

        public Object()
        {
        }

        protected Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        private Object(object value)
        {
            this.value = value;
        }

        public static implicit operator Object(int value) => new Object(value);

        public static explicit operator int(Object value) => (int)value.value;
    }
}
