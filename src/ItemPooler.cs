/*
 * Keeps hidden, ready-made copies of item, effect, spawn and hire prefabs under this object, so
 * they can be shown instead of created at run time. Start fills one list per prefab through
 * PoolObject, each with its own fixed size. Other code can then pass a list to CastFX, which
 * reuses the first hidden copy. When every copy in a list is active, a request simply does
 * nothing, so each list size caps how many of that kind can show at once.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemPooler : MonoBehaviour
{
    /// <summary>
    /// Prefabs set in the inspector, one per pool list below. Each must be assigned, since Start
    /// instantiates all of them.
    /// </summary>
    public GameObject healObject;
    public GameObject regenObject;
    public GameObject statObject;
    public GameObject hireObject;
    public GameObject spawnFX;
    public GameObject spawnerFX;
    public GameObject poisonFX;
    public GameObject wallFX;
    public GameObject waypointFX;
    public GameObject hireFX;
    public GameObject lingFX;
    /// <summary>
    /// Twelve spawn prefabs. They are grouped in threes of four by the counts Start gives them: 20,
    /// 10, 1 and 1.
    /// </summary>
    public GameObject spawnObject01;
    public GameObject spawnObject02;
    public GameObject spawnObject03;
    public GameObject spawnObject04;
    public GameObject spawnObject05;
    public GameObject spawnObject06;
    public GameObject spawnObject07;
    public GameObject spawnObject08;
    public GameObject spawnObject09;
    public GameObject spawnObject10;
    public GameObject spawnObject11;
    public GameObject spawnObject12;
    public GameObject hireObject01;
    public GameObject hireObject02;
    public GameObject hireObject03;
    /// <summary>
    /// Filled once in Start and read by other scripts. Each holds only inactive-at-creation copies
    /// parented to this object.
    /// </summary>
    public UnityScript.Lang.Array poolHealObject;
    public UnityScript.Lang.Array poolRegenObject;
    public UnityScript.Lang.Array poolStatObject;
    public UnityScript.Lang.Array poolHireObject;
    public UnityScript.Lang.Array poolSpawnFX;
    public UnityScript.Lang.Array poolSpawnerFX;
    public UnityScript.Lang.Array poolPoisonFX;
    public UnityScript.Lang.Array poolWallFX;
    public UnityScript.Lang.Array poolWaypointFX;
    public UnityScript.Lang.Array poolHireFX;
    public UnityScript.Lang.Array poolLingFX;
    /// <summary>
    /// Lists 01, 05 and 09 hold 20 copies, 02, 06 and 10 hold 10, and the rest hold one.
    /// </summary>
    public UnityScript.Lang.Array spawnList01;
    public UnityScript.Lang.Array spawnList02;
    public UnityScript.Lang.Array spawnList03;
    public UnityScript.Lang.Array spawnList04;
    public UnityScript.Lang.Array spawnList05;
    public UnityScript.Lang.Array spawnList06;
    public UnityScript.Lang.Array spawnList07;
    public UnityScript.Lang.Array spawnList08;
    public UnityScript.Lang.Array spawnList09;
    public UnityScript.Lang.Array spawnList10;
    public UnityScript.Lang.Array spawnList11;
    public UnityScript.Lang.Array spawnList12;
    /// <summary>
    /// Five copies each of the three hire prefabs.
    /// </summary>
    public UnityScript.Lang.Array hireList01;
    public UnityScript.Lang.Array hireList02;
    public UnityScript.Lang.Array hireList03;
    public virtual void Start()
    {
        object[] poolInfo;
        // Each entry pairs a prefab with a count. The count must be a boxed int, because
        // PoolObject unboxes it as int.
        poolInfo = new object[] { healObject, 3 };
        poolHealObject = PoolObject(poolInfo);
        poolInfo = new object[] { regenObject, 3 };
        poolRegenObject = PoolObject(poolInfo);
        poolInfo = new object[] { statObject, 3 };
        poolStatObject = PoolObject(poolInfo);
        poolInfo = new object[] { hireObject, 3 };
        poolHireObject = PoolObject(poolInfo);
        poolInfo = new object[] { spawnFX, 3 };
        poolSpawnFX = PoolObject(poolInfo);
        // Six spawner effects and six hire effects are made, twice the usual three, so more of
        // these can show at once.
        poolInfo = new object[] { spawnerFX, 6 };
        poolSpawnerFX = PoolObject(poolInfo);
        poolInfo = new object[] { poisonFX, 3 };
        poolPoisonFX = PoolObject(poolInfo);
        // A count of one means only a single wall, waypoint or ling effect can be active at a
        // time.
        poolInfo = new object[] { wallFX, 1 };
        poolWallFX = PoolObject(poolInfo);
        poolInfo = new object[] { waypointFX, 1 };
        poolWaypointFX = PoolObject(poolInfo);
        poolInfo = new object[] { hireFX, 6 };
        poolHireFX = PoolObject(poolInfo);
        poolInfo = new object[] { lingFX, 1 };
        poolLingFX = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject01, 20 };
        spawnList01 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject02, 10 };
        spawnList02 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject03, 1 };
        spawnList03 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject04, 1 };
        spawnList04 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject05, 20 };
        spawnList05 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject06, 10 };
        spawnList06 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject07, 1 };
        spawnList07 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject08, 1 };
        spawnList08 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject09, 20 };
        spawnList09 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject10, 10 };
        spawnList10 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject11, 1 };
        spawnList11 = PoolObject(poolInfo);
        poolInfo = new object[] { spawnObject12, 1 };
        spawnList12 = PoolObject(poolInfo);
        poolInfo = new object[] { hireObject01, 5 };
        hireList01 = PoolObject(poolInfo);
        poolInfo = new object[] { hireObject02, 5 };
        hireList02 = PoolObject(poolInfo);
        poolInfo = new object[] { hireObject03, 5 };
        hireList03 = PoolObject(poolInfo);
    }
    /// <summary>
    /// Reads the prefab from slot 0 and the count from slot 1. A count of zero or less gives an
    /// empty list, which CastFX then skips. A slot 1 holding a float or other non-int type fails
    /// the unboxing.
    /// </summary>
    public virtual UnityScript.Lang.Array PoolObject(object[] poolInfo)
    {
        GameObject poolObject = (GameObject)poolInfo[0];
        int count = (int)poolInfo[1];
        UnityScript.Lang.Array pooledObjects = new UnityScript.Lang.Array();
        for (int i = 0; i < count; i++)
        {
            GameObject pooledObject = GameObject.Instantiate(poolObject);
            // Deactivated before parenting, so the copy never runs as an active object in the
            // scene.
            pooledObject.SetActive(false);
            pooledObject.transform.SetParent(transform);
            pooledObjects.Add(pooledObject);
        }
        return pooledObjects;
    }
    /// <summary>
    /// Shows the first hidden object of a pool at that position; with all in use, none shows.
    /// </summary>
    public virtual void CastFX(UnityScript.Lang.Array poolList, Vector3 position)
    {
        for (int i = 0; i < poolList.length; i++)
        {
            GameObject poolObject = (GameObject)poolList[i];
            if (!poolObject.activeSelf)
            {
                poolObject.transform.position = position;
                poolObject.SetActive(true);
                break;
            }
        }
    }
}
