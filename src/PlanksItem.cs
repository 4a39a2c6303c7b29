using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Holds a back reference to its owning gate, set by Planks.Start.
/// </summary>
public class PlanksItem : MonoBehaviour
{
    private Planks planks;

	public void Init(Planks planks)
    {
        this.planks = planks;
    }
}
