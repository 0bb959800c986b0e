/*
 * Shows a spinning loader while a scene loads in the background. Instantiate creates the object
 * from a prefab and sets the scene name before Start runs. Start then begins the asynchronous load
 * and raises the static loading flag. Update spins the object each frame until the load is done,
 * then clears the flag and destroys the object.
 */
using UnityEngine;
/// <summary>
/// This Load level class loade a level.scene in background
/// and while we wait for team we show a loding nice animation.
/// </summary>
public class LevelLoad : MonoBehaviour
{
    private static bool __isLoading = false;

    public static bool isLoading { 
        get {
            return LevelLoad.__isLoading;
        }
    }

    private const float rotationSpeed = 180;

    private Vector3 rotation = Vector3.zero;

    private string levelName;

    private string toShow = string.Empty;

    private AsyncOperation async;

    void Start()
    {
        transform.position = Vector3.zero;
        async = Application.LoadLevelAsync(levelName);
        __isLoading = true;
    }

    void Update()
    {
        if (async.isDone) {
            Debug.Log("ApplicationLoad Done!");
            __isLoading = false;
            Destroy(gameObject);
            return;
        }
        Debug.Log("ApplicationLoad Progress = " + async.progress);

        // Spins about Y at 180 degrees per second; at 60 frames per second each frame adds 3
        // degrees.
        rotation.Set(0, rotation.y + Time.deltaTime * rotationSpeed, 0);
        transform.rotation = Quaternion.Euler(rotation);
    }

    void OnDestroy()
    {
        // Clears the flag even when something else destroys the object, such as a scene change, so
        // isLoading does not stay true.
        __isLoading = false;
    }

    public static LevelLoad Instantiate(GameObject prefab, string levelName, string toShow)
    {
        LevelLoad load = null;
        var go = (GameObject)GameObject.Instantiate(prefab);
        load = go.GetComponent<LevelLoad>();
        load.levelName = levelName;
        load.toShow = toShow;
        return load;
    }
}
