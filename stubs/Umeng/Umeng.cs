// Stand-in for the analytics SDK (namespaces Umeng, Umeng.GA, Umeng.DC). Analytics are not
// rebuilt: each call is recorded in Analytics.Calls, as "Method(arg, arg...)", and sent nowhere.
// src/ itself takes only BonusSource; the calls are those the game's UmManager wrapper makes
// (StartLevel, FinishLevel, Bonus, Buy, Pay, SetUserLevel, Event). src/ takes nothing from
// Umeng.DC, so it holds only an internal placeholder.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Umeng
{
    /// <summary>Where a reward came from; only the sources the game names.</summary>
    public enum BonusSource { Source2 = 2, Source4 = 4, Source5 = 5, Source6 = 6, Source7 = 7, Source8 = 8 }
}

namespace Umeng.GA
{
    public static class Analytics
    {
        /// <summary>Stand-in API: every call so far, oldest first (clear it between tests).</summary>
        public static readonly List<string> Calls = new List<string>();

        static void Record(string method, params object[] args)
        {
            lock (Calls) Calls.Add(method + "(" + string.Join(", ", args.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }

        public static void StartLevel(string level) { Record("StartLevel", level); }
        public static void FinishLevel(string level) { Record("FinishLevel", level); }
        public static void Bonus(double coin, BonusSource source) { Record("Bonus", coin, source); }
        public static void Buy(string item, int amount, double price) { Record("Buy", item, amount, price); }
        public static void Pay(double cash, int source, double coin) { Record("Pay", cash, source, coin); }
        public static void SetUserLevel(int level) { Record("SetUserLevel", level); }
        public static void Event(string eventId) { Record("Event", eventId); }
    }
}

namespace Umeng.DC { internal static class NamespacePlaceholder { } }
