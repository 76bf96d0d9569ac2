using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class Setup
    {
        static Dictionary<FieldInfo, object> _statics;

        /// <summary>A new start, in the menu; prefs runs on a saved profile before the scene reads it.</summary>
        public static Session Menu(string file = null, Action prefs = null)
        {
            ResetStatics();
            // The same draws each time (which spawned obstacles stand, for one).
            UnityEngine.Random.seed = 1;
            Session s = new Session(file, TextWriter.Null);
            // A saved profile: the legacy Play resets one that never saved (Level1unLocked 0).
            if (prefs != null) { PlayerPrefs.SetInt("Level1unLocked", 1); prefs(); }
            s.Start();
            s.Execute("click Skip");
            s.Execute("wait 1");
            return s;
        }

        /// <summary>The game's statics as in a new process: noted on the first start, put back on the later ones.</summary>
        static void ResetStatics()
        {
            bool first = _statics == null;
            if (first) _statics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                if (first) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    if (first) _statics[f] = Copy(f.GetValue(null));
                    else if (_statics.ContainsKey(f)) f.SetValue(null, Copy(_statics[f]));
                }
            }
        }

        static object Copy(object value)
        {
            if (value is Array) return ((Array)value).Clone();
            if (value is ICollection && value.GetType().GetConstructor(new[] { value.GetType() }) != null) return Activator.CreateInstance(value.GetType(), value);
            return value;
        }
    }
}
