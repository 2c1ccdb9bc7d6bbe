/*
 * Keeps this object alive across scene loads, then immediately loads the scene at build index 1.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
    void Awake()
    {

        DontDestroyOnLoad(gameObject);
        Application.LoadLevel(1);
    }
}
