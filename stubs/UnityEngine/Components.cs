// Stand-in for the Unity engine's assets and built-in components (Sprite, AudioClip, AnimationClip, Animation,
// ParticleSystem, renderers, Camera, AudioSource) and its attributes. Nothing is drawn or heard: the stand-in keeps
// the state the scripts read, and Host.Played lists the clips that were played.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>Nothing is drawn, so playing a clip changes no state the scripts read.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;

        public bool Play()
        {
            return clip != null;
        }

        public bool Play(string animation)
        {
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;

        public MainModule main
        {
            get { return new MainModule { duration = duration }; }
        }

        public struct MainModule
        {
            public float duration;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>A plain projection: a world point's screen point is its x and y.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null)
            {
                Host.Played.Add(clip.name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName)
        {
        }
    }
}
