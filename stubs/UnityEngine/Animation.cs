// Stand-in for Unity's animation: an Animator holds its parameters and the state last played on each layer
// (with the time spent in it at its speed); a controller's state, started by its bool parameter, plays its clip
// and sends the clip's events (no blending or other transitions). Root motion, while applyRootMotion is on, is a
// locomotion blend tree's: forward at the "Forward" parameter's share of a run, handed each physics step to
// OnAnimatorMove of the scripts on the Animator's object. AnimationCurve evaluates its keys as Unity does
// (Hermite between keys, clamped at the ends).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly List<Animator> All = new List<Animator>();
        // Metres a second of the full-speed locomotion clip (Forward = 1).
        private const float RunSpeed = 4f;
        private static readonly int ForwardHash = StringToHash("Forward");
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, string> states = new Dictionary<int, string>();
        private float playSpeed = 1f;
        private float stateTime;
        private float speedSince;
        public bool applyRootMotion;

        // Unity's hash of a name: its CRC-32.
        public static int StringToHash(string name)
        {
            return (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name));
        }

        private Vector3 rootDelta;

        static Animator()
        {
            EngineLoop.Resetting += All.Clear;
            EngineLoop.Updated += StepAllClips;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            All.Add(this);
        }

        // The motion of the root this physics step.
        public Vector3 deltaPosition
        {
            get { return rootDelta; }
        }

        // Animate Physics: each live Animator's root motion of the step goes to OnAnimatorMove on its object.
        internal static void RootMotion()
        {
            All.RemoveAll(a => a.destroyed);
            foreach (Animator a in All.ToArray())
            {
                if (!a.isActiveAndEnabled) continue;
                float forward = a.applyRootMotion ? a.GetFloat(ForwardHash) : 0f;
                a.rootDelta = a.transform.forward * (forward * RunSpeed * a.playSpeed * Time.deltaTime);
                a.SendToScripts("OnAnimatorMove");
            }
        }

        // To the active scripts on the Animator's object.
        private void SendToScripts(string message)
        {
            foreach (Component c in gameObject.ComponentList.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.isActiveAndEnabled) EngineLoop.Message(mb, message, null);
            }
        }

        // The controller asset set on the prefab: its states and their clips.
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<int, KeyValuePair<AnimatorState, float>> playing = new Dictionary<int, KeyValuePair<AnimatorState, float>>();

        private static void StepAllClips()
        {
            foreach (Animator a in All.ToArray())
            {
                if (a.runtimeAnimatorController != null && a.isActiveAndEnabled) a.StepClips();
            }
        }

        // A state is entered from its layer's default state while its bool parameter is on and plays its clip at the
        // animator's speed, sending each event to the scripts on the Animator's object when its time comes; at the
        // clip's end the layer goes back to its default state (and so in again while the parameter is still on).
        private void StepClips()
        {
            foreach (AnimatorState s in runtimeAnimatorController.states)
            {
                KeyValuePair<AnimatorState, float> p;
                if (!playing.TryGetValue(s.layer, out p))
                {
                    if (!GetBool(s.parameter)) continue;
                    p = new KeyValuePair<AnimatorState, float>(s, 0f);
                }
                else if (p.Key != s) continue;
                float from = p.Value, to = from + Time.deltaTime * playSpeed;
                playing[s.layer] = new KeyValuePair<AnimatorState, float>(s, to);
                foreach (AnimationEvent e in s.clip.events)
                {
                    if (e.time >= from && e.time < to && isActiveAndEnabled) SendToScripts(e.functionName);
                }
                if (to >= s.clip.length) playing.Remove(s.layer);
            }
        }

        public float speed
        {
            get { return playSpeed; }
            set
            {
                stateTime = StateTime();
                speedSince = Time.time;
                playSpeed = value;
            }
        }

        private float StateTime()
        {
            return stateTime + (Time.time - speedSince) * playSpeed;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }

        // Moves toward the value, reaching most of the way in dampTime.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            SetFloat(StringToHash(name), value, dampTime, deltaTime);
        }

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            float k = dampTime <= 0f ? 1f : 1f - (float)Math.Exp(-deltaTime / dampTime);
            floats[id] = current + (value - current) * k;
        }

        public void Play(string stateName)
        {
            states[0] = stateName;
            stateTime = 0f;
            speedSince = Time.time;
        }

        // A state here has no clip and so lasts one second, as an empty state does in Unity.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state;
            if (!states.TryGetValue(layerIndex, out state)) return default(AnimatorStateInfo);
            return new AnimatorStateInfo(state, layerIndex, StateTime());
        }

        // Without transitions there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return default(AnimatorStateInfo);
        }

        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }
    }

    // The controller asset's part of the stand-in: each state of a layer with the bool parameter that starts it and its clip.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    [Serializable]
    public class AnimatorState
    {
        public string name;
        public int layer;
        public string parameter;
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;
        private readonly int layer;
        private readonly float time;

        internal AnimatorStateInfo(string name, int layerIndex, float seconds)
        {
            stateName = name;
            layer = layerIndex;
            time = seconds;
        }

        public float normalizedTime
        {
            get { return time; }
        }

        // By the state's name or its path under the layer ("Base Layer.Open").
        public bool IsName(string name)
        {
            if (stateName == null) return false;
            return name == stateName || (layer == 0 && name == "Base Layer." + stateName) || name.EndsWith("." + stateName, StringComparison.Ordinal);
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; private set; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] curveKeys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            curveKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = curveKeys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                   + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
