/*
 * Describes analytics events by a name and typed parameters, and normalizes those names to a
 * restricted form. Each EventKey class fixes its parameter count and records its generic type
 * arguments as ParameterTypes. Each constructor runs the event name and every parameter name
 * through EventKeyValidator and keeps only the corrected name. The validator is a lazily created
 * singleton: it replaces or drops disallowed characters, puts "X" in front of reserved prefixes
 * and enforces a 40-character limit. It records each change as an error string in a Validation
 * result.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// Event with no parameters: ParameterNames and ParameterTypes are empty arrays and
    /// ParameterCount is fixed at 0.
    /// </summary>
    [Serializable]
    public class EventKey : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 0; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        /// <summary>
        /// Index into ParameterNames of the main parameter. Every constructor sets it to 0, and
        /// callers may change it, as DefaultEventKeys does for UnlockGroupAchievementKey.
        /// </summary>
        public int MainParamIndex { get; set; }

        public EventKey(string eventName)
        {
            MainParamIndex = 0;
            // EventName first holds the raw name and is overwritten by the validated one on the
            // next line; the Validation's error list is not kept.
            EventName = eventName; ParameterNames = new string[0]; ParameterTypes = new Type[0];
            EventName = EventKeyValidator.Validate(eventName).validName;
        }
    }

    /// <summary>
    /// One-parameter key; ParameterTypes holds typeof(T), so the generic argument fixes the type,
    /// not any value passed.
    /// </summary>
    [Serializable]
    public class EventKey<T> : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 1; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }

        public EventKey(string eventName, string paramName)
        {
            MainParamIndex = 0;
            EventName = eventName; ParameterNames = new string[] { paramName }; ParameterTypes = new Type[] { typeof(T) };
            EventName = EventKeyValidator.Validate(eventName).validName;

            // Parameter names are corrected in place after the array is built, using the same
            // rules as the event name.
            for(int i=0; i<ParameterNames.Length; ++i)
            {
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
            }
        }
    }

    [Serializable]
    public class EventKey<T, T2> : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 2; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }

        public EventKey(string eventName, string paramName1, string paramName2)
        {
            MainParamIndex = 0;
            EventName = eventName; ParameterNames = new string[] { paramName1, paramName2 }; ParameterTypes = new Type[] { typeof(T), typeof(T2) };
            EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < ParameterNames.Length; ++i)
            {
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
            }
        }
    }

    [Serializable]
    public class EventKey<T, T2, T3> : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 3; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }

        public EventKey(string eventName, string paramName1, string paramName2, string paramName3)
        {
            MainParamIndex = 0;

            EventName = eventName;
            ParameterNames = new string[] { paramName1, paramName2, paramName3 };
            ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3) };
            EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < ParameterNames.Length; ++i)
            {
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
            }
        }
    }

    [Serializable]
    public class EventKey<T, T2, T3, T4> : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 4; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }

        public EventKey(string eventName, string paramName1, string paramName2, string paramName3, string paramName4)
        {
            MainParamIndex = 0;

            EventName = eventName;
            ParameterNames = new string[] { paramName1, paramName2, paramName3, paramName4 };
            ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3), typeof(T4) };
            EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < ParameterNames.Length; ++i)
            {
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
            }
        }
    }

    /// <summary>
    /// Seven-parameter shape; ParameterNames and ParameterTypes line up by position with paramName1
    /// to paramName7 and T to T7.
    /// </summary>
    [Serializable]
    public class EventKey<T, T2, T3, T4, T5, T6, T7> : IEventKey
    {
        public string EventName { get; private set; }
        public int ParameterCount { get { return 7; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
        public EventKey(string eventName, string paramName1, string paramName2, string paramName3, string paramName4, string paramName5, string paramName6, string paramName7)
        {
            MainParamIndex = 0;

            EventName = eventName;
            ParameterNames = new string[] { paramName1, paramName2, paramName3, paramName4, paramName5, paramName6, paramName7 };
            ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7) };
            EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < ParameterNames.Length; ++i)
            {
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
            }
        }
    }

    public class EventKeyValidator
    {
        /// <summary>
        /// Matched case-sensitively with StartsWith against the already-cleaned name. A match gets
        /// an "X" in front, so "ga_score" becomes "Xga_score".
        /// </summary>
        string[] prohibitedPrefixes = new string[]
        {
            "firebase_",
            "google_",
            "ga_",
            "unity_"
        };

        /// <summary>
        /// These four characters become underscores rather than being dropped.
        /// </summary>
        char[] replaceToUnderScore = new char[]
        {
            '.', '-', '+', ' '
        };

        /// <summary>
        /// Holds only ASCII letters, digits and underscore, filled by the private constructor; any
        /// other character, including non-ASCII letters, is removed.
        /// </summary>
        HashSet<char> validChars = new HashSet<char>();

        private EventKeyValidator()
        {
            for (int i = 0; i < 26; ++i)
            {
                validChars.Add((char)('a' + i));
                validChars.Add((char)('A' + i));
            }
            string nums = "1234567890_";
            for (int i = 0; i < nums.Length; ++i)
            {
                char c = nums[i];
                validChars.Add(c);
            }
        }

        /// <summary>
        /// Copies lazily: newName stays null while every character is valid, so a clean name comes
        /// back as the same string. At the first bad character, the valid part before it is copied
        /// into a builder. For "My Event-1", the space at index 2 starts the builder with "My" and
        /// adds "_", and the hyphen adds another, giving "My_Event_1" with two "Wrong char:"
        /// errors. A null name throws NullReferenceException on name.Length.
        /// </summary>
        Validation ValidateName(string name)
        {
            StringBuilder newName = null;
            Validation validation = new Validation();

            for (int i = 0; i < name.Length; ++i)
            {
                if (replaceToUnderScore.Contains(name[i]))
                {
                    if (newName == null)
                    {
                        newName = new StringBuilder(name.Substring(0, i));
                    }
                    newName.Append('_');

                    validation.errors.Add("Wrong char:" + name[i]);
                }
                else if (!validChars.Contains(name[i]))
                {
                    if (newName == null)
                    {
                        // A disallowed character starts the copy just like a replaceable one but
                        // appends nothing, so "a!b" becomes "ab".
                        newName = new StringBuilder(name.Substring(0, i));
                    }
                    
                    validation.errors.Add("Wrong char:" + name[i]);
                }
                else
                {
                    if (newName != null) newName.Append(name[i]);
                }
            }

            if (newName != null)
            {
                validation.validName = newName.ToString();
            }
            else
            {
                validation.validName = name;
            }

            // Runs after character cleanup, so the prefix test sees the corrected name. Once an
            // "X" has been added, none of the remaining prefixes can match.
            foreach (var prefix in prohibitedPrefixes)
            {
                if (validation.validName.StartsWith(prefix))
                {
                    validation.validName = "X" + validation.validName;

                    validation.errors.Add("Invalid prefix:" + prefix);
                }
            }

            // The empty check also catches names whose every character was dropped, e.g. "!!"
            // becomes "Invalid". The length cut comes last, so an added "X" can push a
            // 40-character name over the limit and cost it its final character.
            if (validation.validName.Length == 0)
            {
                validation.validName = "Invalid";
                validation.errors.Add("Name is empty");
            }
            else if (validation.validName.Length > MaxLength)
            {
                validation.validName = validation.validName.Substring(0, MaxLength);
                validation.errors.Add("Name is too long");
            }
            return validation;
        }

        static EventKeyValidator instance;
        const int MaxLength = 40;
        /// <summary>
        /// Creates the shared validator on the first call; each call returns a new Validation.
        /// </summary>
        public static Validation Validate(string name)
        {
            if (instance == null) instance = new EventKeyValidator();
            return instance.ValidateName(name);
        }

        /// <summary>
        /// Behaves the same as Validate.
        /// </summary>
        public static Validation ValidateWithoutAssertion(string name)
        {
            if (instance == null) instance = new EventKeyValidator();
            return instance.ValidateName(name);
        }
    }

    /// <summary>
    /// Result of one validation: the corrected name plus one message per change. HasError is true
    /// when any change was made, and ToString joins the messages with newlines.
    /// </summary>
    public class Validation
    {
        public string validName;

        public List<string> errors = new List<string>();

        public bool HasError
        {
            get
            {
                return errors.Count > 0;
            }
        }

        public override string ToString()
        {
            return string.Join("\n", errors.ToArray());
        }
    }
}
