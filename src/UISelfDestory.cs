/*
 * Destroys its GameObject once _LifeTime seconds pass after enabling, or when disabled; a
 * _LifeTime of zero or less turns off the timer.
 */
using UnityEngine;

public class UISelfDestory : MonoBehaviour {
    public float _LifeTime = 1f;
    private float _BornTime;
    void OnEnable()
    {
        _BornTime = Time.time;
    }
    void OnDisable()
    {
        Destroy(gameObject);
    }
    void Update()
    {
        if (_LifeTime > 0 && (Time.time - _BornTime) >= _LifeTime)
        {
            Destroy(gameObject);
        }
    }
}
