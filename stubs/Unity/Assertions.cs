// Stand-in for Unity's UnityEngine.Assertions: Assert methods that throw AssertionException when they fail.
namespace UnityEngine.Assertions
{
    using System;
    using System.Collections.Generic;

    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage != null ? message + "\n" + userMessage : message)
        {
        }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                throw new AssertionException("Value was False", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                throw new AssertionException("Value was True", message);
            }
        }

        /// <summary>A destroyed Object counts as null.</summary>
        public static void IsNull(object value, string message = null)
        {
            if (!IsNullValue(value))
            {
                throw new AssertionException("Value was not Null", message);
            }
        }

        /// <summary>A destroyed Object counts as null.</summary>
        public static void IsNotNull(object value, string message = null)
        {
            if (IsNullValue(value))
            {
                throw new AssertionException("Value was Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new AssertionException("Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        private static bool IsNullValue(object value)
        {
            var o = value as Object;
            return value == null || (o is Object && o == null);
        }
    }
}
