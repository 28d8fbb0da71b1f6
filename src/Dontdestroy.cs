/*
 * Keeps the first instance alive across scene loads and destroys later copies, tracked by a static
 * Transform.
 */
using UnityEngine; 

public class Dontdestroy : MonoBehaviour
{

    public static Transform playerTransform;
    void Awake()
    {
        if (playerTransform)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(transform.gameObject); playerTransform = transform;
        }
    }

}
