// Stand-in for the Unity engine's components that the scripts touch: Camera, Canvas, CanvasGroup,
// MeshFilter, Material, Animator and AudioSource. Nothing renders or sounds: they keep their values.
using System;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z, 10 units high, with a 9:16 view.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var o in EngineLoop.objects)
                    if (o.activeInHierarchy && o.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = position - transform.position;
            return new Vector3(p.x / (10 * 9 / 16f) + 0.5f, p.y / 10 + 0.5f, p.z);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material
    {
        public Vector2 offset;
        public void SetTextureOffset(string name, Vector2 value) => offset = value;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play() => Console.WriteLine("music: " + clip?.name + " at " + volume);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip?.name + " at " + volume);
    }
}
