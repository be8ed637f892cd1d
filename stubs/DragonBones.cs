// Stand-in for the DragonBones runtime, which no registry serves: an armature component that plays one clip at a
// time from a table of clips (name, length, frame events at their times) that the scene fills in place of the
// skeleton file, and sends FRAME_EVENT for each event that the clip passes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public enum AnimationFadeOutMode { SameLayerAndGroup }

    public class EventObject
    {
        public const string FRAME_EVENT = "frameEvent";
        public string name;
    }

    public class Armature
    {
        public bool flipX;
    }

    public class Animation
    {
        public float timeScale = 1;
        public string lastAnimationName;
        internal float time;

        // Fading out the same layer and group leaves the new clip the only one playing, from its start.
        public void FadeIn(string animationName, float fadeInTime, int playTimes, int layer, string group, AnimationFadeOutMode fadeOutMode)
        {
            lastAnimationName = animationName;
            time = 0;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public readonly Dictionary<string, (float length, (float time, string name)[] events)> clips =
            new Dictionary<string, (float length, (float time, string name)[] events)>();
        public readonly Animation animation = new Animation();
        public readonly Armature armature = new Armature();
        Action<string, EventObject> frameEvents;

        public void AddEventListener(string type, Action<string, EventObject> listener)
        {
            if (type == EventObject.FRAME_EVENT) frameEvents += listener;
        }

        // Moves the clip on by deltaTime x timeScale, looping it.
        void Update()
        {
            if (animation.lastAnimationName == null || !clips.TryGetValue(animation.lastAnimationName, out var clip)) return;
            float from = animation.time, to = from + Time.deltaTime * animation.timeScale;
            animation.time = to % clip.length;
            foreach (var (time, name) in clip.events)
                if ((time > from && time <= to) || (time + clip.length > from && time + clip.length <= to))
                    frameEvents?.Invoke(EventObject.FRAME_EVENT, new EventObject { name = name });
        }
    }
}
