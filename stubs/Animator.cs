// Plain stand-in for the Unity engine's Animator, so the game's scripts can run without Unity.
// It keeps its bool parameters; there are no clips and nothing is drawn. Its one layer has a current state:
// - turning a bool on, or setting a trigger, enters the state of that parameter; turning that bool off
//   goes back to the default state (tag 0);
// - a state is tagged with its parameter's name, unless stateTags names another tag for it (the part of
//   the controller asset the scripts read, e.g. bool "IsFlapping" leads to a state tagged "Flap");
// - normalizedTime runs from 0 up by one per second of game time (every clip is one second long);
//   a bool's state loops on, a trigger's plays once and then goes back to the default state.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int tagHash, float normalizedTime)
        {
            this.tagHash = tagHash;
            this.normalizedTime = normalizedTime;
        }

        public int tagHash { get; }
        public float normalizedTime { get; }
    }

    public class Animator : Behaviour
    {
        // The tag of the state a bool or trigger leads to (stand-in for the controller asset)
        [System.Serializable]
        public class StateTag
        {
            public string parameter;
            public string tag;
        }

        public StateTag[] stateTags = new StateTag[0];

        const float ClipLength = 1f;

        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        // Run-time state, not copied by Instantiate
        [System.NonSerialized] int m_State;
        [System.NonSerialized] int m_StateTag;
        [System.NonSerialized] float m_StateStart;
        [System.NonSerialized] bool m_StatePlaysOnce;

        // A stable hash of the name (CRC-32; "" is 0)
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(StringToHash(name), out value) && value;
        }

        public void SetBool(int id, bool value)
        {
            bool was;
            m_Bools.TryGetValue(id, out was);
            m_Bools[id] = value;
            if (value && !was)
            {
                Enter(id, false, Time.time);
            }
            else if (!value && m_State == id)
            {
                Enter(0, false, Time.time);
            }
        }

        // Nothing reads a float parameter here (no blend tree), so setting one changes nothing
        public void SetFloat(string name, float value)
        {
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        // The trigger is used up at once by the move to its state
        public void SetTrigger(int id)
        {
            Enter(id, true, Time.time);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float played = (Time.time - m_StateStart) / ClipLength;
            if (m_StatePlaysOnce && played >= 1f)
            {
                Enter(0, false, m_StateStart + ClipLength);
                played = (Time.time - m_StateStart) / ClipLength;
            }
            return new AnimatorStateInfo(m_StateTag, played);
        }

        void Enter(int state, bool playsOnce, float start)
        {
            m_State = state;
            m_StatePlaysOnce = playsOnce;
            m_StateStart = start;
            m_StateTag = state;
            if (state == 0)
            {
                return;
            }
            foreach (StateTag s in stateTags)
            {
                if (s != null && s.parameter != null && StringToHash(s.parameter) == state)
                {
                    m_StateTag = StringToHash(s.tag ?? "");
                }
            }
        }
    }
}
