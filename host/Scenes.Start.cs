using UnityEngine;

namespace Host
{
    // The start: each region's gate to the other, 20 m behind the spawn point; one arrives 10 m behind it, on the
    // spawn point named after the region one comes from (Scenes.cs).
    public static partial class Scenes
    {
        static partial void StartParts(string scene)
        {
            switch (scene)
            {
                case "Island_1":
                    StartGate("Island_2");
                    break;
                case "Island_2":
                    StartGate("Island_1");
                    break;
            }
        }

        private static void StartGate(string next)
        {
            var gate = Root<Gate>("Gate_" + next);
            gate.NextScene = next;
            gate.transform.position = new Vector3(0f, 0f, -20f);
            var box = gate.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20f, 4f, 4f);
        }
    }
}
