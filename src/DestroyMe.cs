/*
 * Returns its GameObject to the object pool time seconds after each enable.
 */
using UnityEngine;

public class DestroyMe : MonoBehaviour
{
    public float time=0.2f;
    private void OnEnable()
    {
        Invoke("Recycle", time);
    }

    public void Recycle()
    {
        MonoSingleton<ObjectPool>.Instance.Unspawn(this.gameObject);
    }
}
