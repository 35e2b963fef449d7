// Stand-in for the iTween tweening library: a tween is an iTween component on its object, and
// Stop(go) removes every tween on the object.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            Destroy(t);
        }
    }
}
