// Stand-in for the Umeng Analytics SDK (Umeng): an analytics service, here each call logs one line.
using UnityEngine;

namespace Umeng {
    public static class Analytics {
        public static void Event(string eventId) { Debug.Log("Umeng event: " + eventId); }
        public static void onPause() { Debug.Log("Umeng: onPause"); }
        public static void onResume() { Debug.Log("Umeng: onResume"); }
        public static void onKillProcess() { Debug.Log("Umeng: onKillProcess"); }
    }
}
