/*
 * On start, sets the "run" animation's playback speed from speed and sends this object's
 * navigation agent toward the waypoint's position once.
 */
using UnityEngine;

[System.Serializable]
public class EventController : MonoBehaviour {
    public float speed;
    public GameObject waypoint;
    private UnityEngine.Animation anim;
    private NavMeshAgent navComponent;

    public virtual void Start() {
        this.anim = this.GetComponent<UnityEngine.Animation>();
        this.anim["run"].speed = this.speed;
        this.navComponent = (NavMeshAgent)this.transform.GetComponent(typeof(NavMeshAgent));
        this.navComponent.SetDestination(this.waypoint.transform.position);
    }
}
