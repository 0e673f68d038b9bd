// Replacement for Unity Standard Assets' CrossPlatformInput: a registry of named virtual axes that the
// game's on-screen controls (and the host or tests, standing in for a stick) set and the game reads. A name
// with nothing virtual behind it, and every button, answers from UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        static CrossPlatformInputManager()
        {
            EngineLoop.Resetting += () => axes.Clear();
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) ? axis.GetValue : Input.GetAxis(name);
        }

        // Sets a registered axis, or registers one under that name (a stick the host stands in for).
        public static void SetAxis(string name, float value)
        {
            VirtualAxis axis;
            if (!axes.TryGetValue(name, out axis))
            {
                axis = new VirtualAxis(name);
                axes.Add(name, axis);
            }
            axis.Update(value);
        }

        public static bool GetButtonDown(string name)
        {
            return Input.GetButtonDown(name);
        }

        public class VirtualAxis
        {
            private float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public float GetValue
            {
                get { return value; }
            }

            public void Update(float newValue)
            {
                value = newValue;
            }

            // Takes this axis out of the registry, if it is the one registered under its name.
            public void Remove()
            {
                VirtualAxis registered;
                if (axes.TryGetValue(name, out registered) && registered == this) axes.Remove(name);
            }
        }
    }
}
