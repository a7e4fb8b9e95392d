// Replacement for the Lean Touch input plug-in: fingers from the engine's touches, or from the
// mouse where there are none, with the drag, pinch and tap values and events the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;
        public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }

        public Ray GetRay(Camera camera = null)
        {
            camera = camera != null ? camera : Camera.main;
            return camera.ScreenPointToRay(ScreenPosition);
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        /// <summary>A press shorter than this many seconds that moved less than TapMovement pixels is a tap.</summary>
        public float TapThreshold = 0.2f;
        public float TapMovement = 20;
        public int ReferenceDpi = 200;

        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerTap;
        public static Vector2 DragDelta { get; private set; }
        public static Vector2 ScaledDragDelta { get; private set; }
        public static float PinchScale { get; private set; } = 1;

        protected virtual void Update()
        {
            var points = new Dictionary<int, Vector2>();
            if (Input.touchCount > 0) { foreach (Touch t in Input.touches) points[t.fingerId] = t.position; }
            else if (Input.GetMouseButton(0)) points[0] = Input.mousePosition;

            float lastSpread = Spread(f => f.ScreenPosition);
            foreach (LeanFinger f in Fingers.ToArray())
            {
                Vector2 p;
                f.LastScreenPosition = f.ScreenPosition;
                if (points.TryGetValue(f.Index, out p)) { f.ScreenPosition = p; f.Age += Time.deltaTime; points.Remove(f.Index); continue; }
                Fingers.Remove(f);
                OnFingerUp?.Invoke(f);
                if (f.Age < TapThreshold && (f.ScreenPosition - f.StartScreenPosition).magnitude < TapMovement) OnFingerTap?.Invoke(f);
            }
            foreach (var point in points)
            {
                var f = new LeanFinger { Index = point.Key, StartScreenPosition = point.Value, LastScreenPosition = point.Value, ScreenPosition = point.Value };
                Fingers.Add(f);
                OnFingerDown?.Invoke(f);
            }

            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in Fingers) sum += f.DeltaScreenPosition;
            DragDelta = Fingers.Count > 0 ? sum / Fingers.Count : Vector2.zero;
            ScaledDragDelta = Screen.dpi > 0 ? DragDelta * (ReferenceDpi / Screen.dpi) : DragDelta;
            float spread = Spread(f => f.LastScreenPosition);
            PinchScale = Fingers.Count >= 2 && spread > 0 ? Spread(f => f.ScreenPosition) / spread : 1;
        }

        static float Spread(Func<LeanFinger, Vector2> at)
        {
            // Only the first two fingers make the spread, so a third finger never changes
            // PinchScale, unlike Lean Touch, which measures over all fingers.
            return Fingers.Count >= 2 ? (at(Fingers[0]) - at(Fingers[1])).magnitude : 0;
        }

        /// <summary>Moves the transform by a screen-space delta as seen by the camera (the main camera by default).</summary>
        public static void MoveObject(Transform transform, Vector2 deltaScreen, Camera camera = null)
        {
            camera = camera != null ? camera : Camera.main;
            if (transform == null || camera == null) return;
            Vector3 screen = camera.WorldToScreenPoint(transform.position);
            screen += (Vector3)deltaScreen;
            transform.position = camera.ScreenToWorldPoint(screen);
        }
    }
}
