/*
 * Deactivates its GameObject once _LifeTime seconds have passed since it was last enabled;
 * re-enabling restarts the timer.
 */
using UnityEngine;

public class UISelfDeactive : MonoBehaviour {
    public float _LifeTime =1f;
    private float _BornTime;
    void OnEnable()
    {
        _BornTime = Time.time;
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
    void Update()
    {
        if ((Time.time - _BornTime) >= _LifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
