// TEMPORARY stand-in for the engine host's NextFrame (the real one comes with the engine stand-in): delete at merge.
namespace UnityEngine { public static class Host { public static void NextFrame(System.Action a) { a(); } } }
