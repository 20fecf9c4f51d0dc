// Stand-in for UnityEngine's Animator, AnimationClip and RuntimeAnimatorController. Nothing moves: an
// Animator keeps its parameters and plays, one at a time, the clips the host gives it, for their
// length on the scaled frame clock, then sends the clip's end event to its GameObject.
//
// Host API (stand-in only):
//   animator.AddClip(string clipName, float length, string eventAtEnd = null, string startsOn = null)
//   adds a clip named clipName (listed in runtimeAnimatorController.animationClips). The clip starts
//   on Play(clipName), or when startsOn is met: a trigger name for SetTrigger, or "parameter=value"
//   for SetBool/SetInteger changing a parameter to that value ("active=true", "giggle=2"). A new
//   clip replaces the one playing. After length / speed seconds of Time.deltaTime while the Animator
//   is enabled and active, gameObject.SendMessage(eventAtEnd) runs the event method named by the
//   game, e.g. "_animator_OpenAnimationFinished".
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        internal string eventAtEnd, startsOn;
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip[] animationClips { get { return clips.ToArray(); } }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1;
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        AnimationClip m_Playing;
        float m_Time;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public void AddClip(string clipName, float length, string eventAtEnd = null, string startsOn = null)
        {
            if (m_Controller == null) m_Controller = new RuntimeAnimatorController { name = name };
            m_Controller.clips.Add(new AnimationClip { name = clipName, length = length, eventAtEnd = eventAtEnd, startsOn = startsOn });
        }

        public void Play(string stateName) { Begin(c => c.name == stateName); }
        public void SetBool(string name, bool value) { SetParameter(name, value, value ? "true" : "false"); }
        public void SetInteger(string name, int value) { SetParameter(name, value, value.ToString()); }

        // A parameter starts a clip only when its value changes, as a transition's condition does.
        void SetParameter(string name, object value, string text)
        {
            if (m_Params.TryGetValue(name, out object old) && old.Equals(value)) return;
            m_Params[name] = value;
            Begin(c => c.startsOn == name + "=" + text);
        }

        void Begin(System.Func<AnimationClip, bool> match)
        {
            AnimationClip clip = m_Controller == null ? null : m_Controller.clips.FirstOrDefault(match);
            if (clip == null) return;
            m_Playing = clip;
            m_Time = 0;
        }

        void Update()
        {
            if (m_Playing == null) return;
            m_Time += Time.deltaTime * m_Speed;
            if (m_Time < m_Playing.length) return;
            string e = m_Playing.eventAtEnd;
            m_Playing = null;
            if (!string.IsNullOrEmpty(e)) gameObject.SendMessage(e);
        }
    }
}
