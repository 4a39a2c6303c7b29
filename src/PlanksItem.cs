using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Holds a back reference to its owning gate, set by Planks.Start, and hands it the pieces that land
/// on this part of the gate.
/// </summary>
public class PlanksItem : MonoBehaviour
{
    private Planks planks;

	public void Init(Planks planks)
    {
        this.planks = planks;
    }

    private void OnCollisionEnter(Collision collision)
    {
        this.planks.TestLevel(collision);
    }
}
