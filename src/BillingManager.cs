using UnityEngine;

/// <summary>
/// Carries no behaviour; only the constructor is defined.
/// </summary>
public class BillingManager : MonoBehaviour
{
    public BillingManager() {}
}
