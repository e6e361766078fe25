// Stand-in for UnityEngine's NavMeshAgent (Unity 5 era, straight walking over flat ground) and Camera.
// This is not UnityEngine: a small plain reimplementation for a console host.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        bool hasPath, stopped;
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled) return false;
            this.target = target;
            hasPath = true;
            return true;
        }

        public void Resume() { stopped = false; }
        public void Stop() { stopped = true; velocity = Vector3.zero; }
        public void Move(Vector3 offset) { transform.position = transform.position + offset; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        // Walks straight toward the destination on x/z at speed, facing the way it walks.
        protected internal override void EngineFrame()
        {
            velocity = Vector3.zero;
            if (!enabled || !hasPath || stopped) return;
            Vector3 p = transform.position;
            var d = new Vector3(target.x - p.x, 0f, target.z - p.z);
            float distance = d.magnitude, step = speed * Time.deltaTime;
            if (distance <= stoppingDistance) { hasPath = false; return; }
            Vector3 dir = d / distance;
            // Faces the walking direction at once, whereas Unity's agent turns toward it gradually
            // at its angularSpeed.
            transform.rotation = Quaternion.LookRotation(dir);
            if (distance <= step)
            {
                transform.position = new Vector3(target.x, p.y, target.z);
                hasPath = false;
                return;
            }
            transform.position = p + dir * step;
            velocity = dir * speed;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        // The camera of the first active in-scene object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c && c.enabled) return c;
                    }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0), aspect = (float)Screen.width / Screen.height;
            Vector3 dir = new Vector3(nx * tan * aspect, ny * tan, 1f).normalized;
            // The ray starts at the camera position; Unity starts it on the near clip plane.
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}
