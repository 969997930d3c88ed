// Stand-in for the Unity engine's Animator and its state types: keeps parameters and the current/next state (no state machine runs).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash;
        public float normalizedTime;
        public bool IsName(string name) => fullPathHash == Animator.StringToHash(name);
    }

    /// <summary>Base for scripts on animator states; the host calls OnStateEnter as the engine would on entering the state.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Parameters (bools, ints, floats, triggers) are kept until changed; a trigger stays set until ResetTrigger,
    /// since no transitions consume it. Play sets the current state at once (normalizedTime then advances
    /// with time * speed, one second per cycle); CrossFade makes the target the next state for `duration`
    /// seconds, after which it becomes the current one.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public float speed = 1f;
        string current, next;
        int currentHash, nextHash;
        float enteredAt, startTime, nextAt;

        /// <summary>CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(name ?? "");
            int h = (int)Texture2D.Crc32(bytes, 0, bytes.Length);
            if (name != null) hashNames[h] = name;
            return h;
        }
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v != 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => (int)GetFloat(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0f;
        public void SetTrigger(string name) => parameters[name] = 1;
        public void ResetTrigger(string name) => parameters[name] = 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Enter(stateName, StringToHash(stateName), normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) => Enter(hashNames.GetValueOrDefault(stateNameHash), stateNameHash, normalizedTime);

        public void CrossFade(int stateHashName, float normalizedTransitionDuration)
        {
            Settle();
            next = hashNames.GetValueOrDefault(stateHashName); nextHash = stateHashName; nextAt = Time.time + normalizedTransitionDuration;
        }

        void Enter(string name, int hash, float normalizedTime)
        {
            current = name; currentHash = hash; nextHash = 0; next = null;
            enteredAt = Time.time; startTime = normalizedTime;
        }

        void Settle()
        {
            if (nextHash != 0 && Time.time >= nextAt) { Enter(next, nextHash, 0f); enteredAt = nextAt; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Settle();
            return new AnimatorStateInfo { name = current, fullPathHash = currentHash, normalizedTime = startTime + (Time.time - enteredAt) * speed };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Settle();
            return new AnimatorStateInfo { name = next, fullPathHash = nextHash };
        }

        /// <summary>One clip named after the current state (none while the state's name is unknown).</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = GetCurrentAnimatorStateInfo(layerIndex);
            return s.name == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = s.name } } };
        }
    }
}
