/*
 * Keeps its game object alive across scene loads; the appKey field is held but not read here.
 */
using UnityEngine;

public class AdsetusManager : MonoBehaviour
{
    public string appKey;

    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
