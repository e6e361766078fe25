/*
 * Changes what the player sees while inside this trigger: it can hide this mesh, move the follow
 * camera to a set distance and height, and turn a given object on. On exit, each change is undone.
 * The camera values found at Start are treated as defaults, and the camera goes back to them.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectProximity : MonoBehaviour
{
    public bool hideObject;
    public bool moveCamera;
    public float targetCamDis;
    public float targetCamHgt;
    public GameObject disableObject;
    private GameObject player;
    private Camera cam;
    private MeshRenderer render;
    private SmoothFollow camController;
    private float defaultCamDis;
    private float defaultCamHgt;
    public virtual void Start()
    {
        player = GameObject.FindWithTag("Player");
        cam = Camera.main;
        if (hideObject)
        {
            render = ((MeshRenderer)GetComponent(typeof(MeshRenderer)));
        }
        if (moveCamera)
        {
            camController = ((SmoothFollow)cam.GetComponent(typeof(SmoothFollow)));
            // Saved once at Start, so later changes to the camera's distance are not what exit
            // returns to.
            defaultCamDis = camController.distance;
            defaultCamHgt = camController.height;
        }
    }
    public virtual void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject == player)
        {
            if (hideObject) render.enabled = false;
            if (moveCamera)
            {
                // Distance and height are changed by separate coroutines that run side by side.
                StartCoroutine(camController.SetCameraDistance(targetCamDis));
                StartCoroutine(camController.SetCameraHeight(targetCamHgt));
            }
            // The object is turned on while the player is inside and off again on exit.
            if (disableObject) disableObject.SetActive(true);
        }
    }
    public virtual void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject == player)
        {
            if (hideObject) render.enabled = true;
            if (moveCamera)
            {
                StartCoroutine(camController.SetCameraDistance(defaultCamDis));
                StartCoroutine(camController.SetCameraHeight(defaultCamHgt));
            }
            if (disableObject) disableObject.SetActive(false);
        }
    }
}
