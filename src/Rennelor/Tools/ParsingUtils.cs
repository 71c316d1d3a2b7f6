/*
 * Static helpers that read typed values out of JSON-style dictionaries. They expect numbers as
 * boxed long values and nested data as List<object> or Dictionary<string, object>.
 */
using System;
using System.Collections.Generic;
using Rennelor.Library;
using UnityEngine;

namespace Rennelor.Tools
{
    public static class ParsingUtils
    {
        public static void ValidateInput(Dictionary<string, object> input, string[] keys)
        {
            // It only compares counts and logs a warning. For example, 5 entries against 4
            // expected keys warns but never throws.
            if (input.Count != keys.Length)
            {
                Debug.LogWarning("Expected " + keys.Length + " elements. Has schema changed?");
            }
        }

        public static int ParseInt(Dictionary<string, object> input, string key)
        {
            // A missing key throws KeyNotFoundException, while a key holding null yields 0.
            if (input[key] == null)
                return 0;

            // The value must unbox as long and is then narrowed to int. A boxed double fails the
            // cast, and a value outside int range wraps unless checked arithmetic is enabled.
            return (int) ((long) input[key]);
        }

        public static string ParseString(Dictionary<string, object> input, string key)
        {
            if (input[key] == null)
                return string.Empty;

            return (string) input[key];
        }

        public static string[] ParseStringArray(Dictionary<string, object> input, string key)
        {
            // If the value is not a list, the 'as' cast gives null and list.Count throws.
            List<object> list = input[key] as List<object>;
            string[] outputArray = new string[list.Count];
            int i = 0;
            foreach (string str in list)
            {
                outputArray[i++] = str;
            }
            return outputArray;
        }

        public static arrType[] ParseCollectionArray<arrType>(Dictionary<string, object> input, string key, Func<Dictionary<string, object>, arrType> f)
        {
            List<object> list = input[key] as List<object>;
            arrType[] arrTypeArray = new arrType[list.Count];
            int i = 0;
            foreach (object obj in list)
            {
                // Elements that are not dictionaries reach f as null.
                arrTypeArray[i++] = f.Invoke(obj as Dictionary<string, object>);
            }
            return arrTypeArray;
        }

        public static objType ParseCollection<objType>(Dictionary<string, object> input, string key, Func<Dictionary<string, object>, objType> f)
        {
            return f.Invoke(input[key] as Dictionary<string, object>);
        }

        public static int ParseEnum<enumType>(Dictionary<string, object> input, string key)
        {
            string val = (string) input[key];
            // A null value gives 0; otherwise the name is matched case-sensitively. For example,
            // "Red" returns that member's underlying int, and an unknown name throws
            // ArgumentException.
            return val == null ? 0 : (int)Enum.Parse(typeof(enumType), val);
        }
    }
}
