// Stand-in for Firebase.Analytics (Firebase Unity SDK): events are printed and kept, written for this game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString()
        {
            return name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        // Feed member: every event logged, as printed after "Firebase Analytics: ", oldest first.
        public static readonly List<string> logged = new List<string>();

        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventLevelUp = "level_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string EventViewItemList = "view_item_list";
        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterQuantity = "quantity";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        // Prints e.g. "Firebase Analytics: level_up {level=3}".
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Names and values are recorded exactly as given, because this stub checks nothing.
            // Firebase instead drops an event whose name breaks its naming rules, such as one
            // using characters other than letters, digits and underscores.
            string text = name + " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}";
            logged.Add(text);
            Console.Out.WriteLine("Firebase Analytics: " + text);
        }

        // Firebase records a screen change as a screen_view event.
        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            List<Parameter> p = new List<Parameter> { new Parameter("firebase_screen", screenName) };
            if (screenClass != null) p.Add(new Parameter("firebase_screen_class", screenClass));
            LogEvent("screen_view", p.ToArray());
        }
    }
}
