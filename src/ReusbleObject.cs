/*
 * Declares abstract OnSpawn and OnUnspawn hooks that every concrete subclass must implement.
 */
using UnityEngine;

public abstract class ReusbleObject : MonoBehaviour, IReusable
{
    public abstract void OnSpawn();

    public abstract void OnUnspawn();
}
